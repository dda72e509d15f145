/*
 * Checks that the container from ServicesContext.AddServices, plus the terminal worker registered
 * as the program registers it, resolves every dependency the configurator window and startup ask
 * for. It also checks that each keyed watcher resolve gives a new instance, and that the worker
 * keeps retrying the terminal connect until the server is up.
 */
using App.Interfaces;
using App.Models;
using App.Workers;
using Autofac;
using Clients.UpdateSystem.Interfaces;
using Terminal.Sdk.Interfaces;
using Xunit;
using ILogger = Serilog.ILogger;

namespace App.Tests;

public class StartTests
{
    /// <summary>Регистрация рабочего цикла терминала так, как её делает App.</summary>
    private static void RegisterWorkerAsApp(ContainerBuilder builder) =>
        builder.Register(ctx => new TerminalConnectLoopWorker(
                ctx.Resolve<ITerminalService>(),
                ctx.Resolve<IDeviceService>(),
                ctx.Resolve<IConfigurationService>(),
                ctx.Resolve<ILogger>(),
                TerminalConnectMode.HttpOnly,
                null))
            .AsSelf()
            .SingleInstance();

    [Fact]
    public void ContainerResolvesEverythingTheWindowAndStartNeed()
    {
        using var environment = new TestEnvironment();
        var container = environment.BuildContainer(RegisterWorkerAsApp);

        // Параметры конструктора ConfiguratorViewModel.
        foreach (var service in new[]
                 {
                     typeof(IConfigurationService), typeof(IPluginService), typeof(IWindowsServicePathService),
                     typeof(IWindowsServiceService), typeof(IUpdaterService), typeof(IZipArchiveService),
                     typeof(IUpdaterPathService), typeof(IComponentClient), typeof(IUpdateManifestService),
                     typeof(IDeviceService), typeof(ILogger), typeof(ITerminalService)
                 })
            Assert.NotNull(container.Resolve(service));

        // Each keyed resolve must return a new instance, so every caller owns its own watcher.
        // Only the first one is disposed here; the second is left to the container, which Autofac
        // disposes along with what it created.
        foreach (var key in new[]
                 {
                     "UpdaterFolderWatcherService", "ComponentsUpdaterFolderWatcherService",
                     "IikoPluginsFolderWatcherService", "WindowsServicesFolderWatcherService"
                 })
        {
            using var watcher = container.ResolveKeyed<IFileSystemWatcherService>(key);
            Assert.NotSame(watcher, container.ResolveKeyed<IFileSystemWatcherService>(key));
        }

        // SingleInstance in RegisterWorkerAsApp keeps one worker per container.
        Assert.NotNull(container.Resolve<TerminalConnectLoopWorker>());
    }

    [Fact]
    public void TerminalWorkerRetriesUntilTheServerRegistersTheDevice()
    {
        using var environment = new TestEnvironment();
        var container = environment.BuildContainer(RegisterWorkerAsApp);
        // A retry pause of 1 s keeps the wait short.
        TestEnvironment.Configure(container, config =>
        {
            config.TerminalServerUrl = environment.ServerUrl;
            config.OrganizationKey = "org-key";
            config.TerminalConnectRetrySeconds = 1;
        });
        // The id is read first so that the logged connect body can be searched for it; the
        // worker's own IDeviceService is expected to give the same Guid.
        var deviceId = container.Resolve<IDeviceService>().TryGetDeviceGuid().ToString();

        // Первая попытка — без сервера, она не удаётся; сервер появляется позже.
        container.Resolve<TerminalConnectLoopWorker>();
        // The worker was only resolved, never called: resolving alone is expected to start the
        // connect loop. The 1.5 s sleep lets the first attempt fail against the closed port before
        // the server starts.
        Thread.Sleep(1500);
        environment.StartServer();

        var connectsLog = Path.Combine(environment.DataFolder, "terminal", "connects.log");
        Assert.True(TestEnvironment.WaitUntil(() => File.Exists(connectsLog)));
        // The server writes one line per POST terminal/connect, with line breaks in the body
        // turned into spaces. The id and key are therefore searched for inside that single line.
        var connect = Assert.Single(File.ReadAllLines(connectsLog));
        Assert.Contains(deviceId, connect);
        Assert.Contains("org-key", connect);
    }
}
