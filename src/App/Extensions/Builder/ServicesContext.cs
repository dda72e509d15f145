/*
 * Registers the setup application's services in an Autofac builder, deriving every path from one
 * base folder. A single PathService instance answers both path interfaces. Most services are
 * singletons, so they share one configuration service and one logger. Folder watchers are keyed
 * registrations that are created fresh on each resolve and owned by whoever resolves them. The
 * builder is returned so calls can be chained.
 */
using App.Interfaces;
using App.Services;
using Autofac;
using Clients.UpdateSystem;
using Clients.UpdateSystem.Interfaces;
using Serilog;
using Terminal.Sdk;
using Terminal.Sdk.Interfaces;

namespace App.Extensions.Builder;

/// <summary>Регистрация сервисов приложения.</summary>
public static class ServicesContext
{
    /// <param name="baseFolderPath">Базовая папка; по умолчанию CommonApplicationData\lantavel.</param>
    public static ContainerBuilder AddServices(ContainerBuilder builder, string? baseFolderPath = null)
    {
        // A given folder replaces the default entirely, and every path below, including device.id
        // and the logs, hangs off it.
        baseFolderPath ??= Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "lantavel");
        var paths = new PathService(baseFolderPath);

        builder.RegisterInstance(paths).As<IUpdaterPathService>().As<IWindowsServicePathService>();
        // Logs roll daily in the logs subfolder of the updater service folder; Serilog inserts the
        // date after the setup- prefix, giving one file per day.
        builder.Register(_ => new LoggerConfiguration()
                .WriteTo.File(Path.Combine(paths.ServiceFolderPath, "logs", "setup-.log"), rollingInterval: RollingInterval.Day)
                .CreateLogger())
            .As<ILogger>()
            .SingleInstance();
        builder.RegisterType<ConfigurationService>().As<IConfigurationService>().SingleInstance();
        // DeviceService takes the raw base folder, so device.id sits beside the UpdaterService
        // folder, not inside it.
        builder.Register(_ => new DeviceService(baseFolderPath)).As<IDeviceService>().SingleInstance();
        builder.RegisterType<TerminalService>().As<ITerminalService>().SingleInstance();
        builder.RegisterType<ComponentClient>().As<IComponentClient>().SingleInstance();
        builder.RegisterType<UpdateManifestService>().As<IUpdateManifestService>().SingleInstance();
        builder.RegisterType<PluginService>().As<IPluginService>().SingleInstance();
        builder.RegisterType<WindowsServiceService>().As<IWindowsServiceService>().SingleInstance();
        builder.RegisterType<UpdaterService>().As<IUpdaterService>().SingleInstance();
        builder.RegisterType<ZipArchiveService>().As<IZipArchiveService>().SingleInstance();

        // Наблюдатели создаются заново при каждом обращении; их освобождает модель представления.
        // Папки обновлятора программа создаёт сама, поэтому создаём их заранее, чтобы наблюдатель срабатывал и при первом запуске.
        RegisterWatcher(builder, "UpdaterFolderWatcherService", _ => Directory.CreateDirectory(Path.GetDirectoryName(paths.UpdaterExePath)!).FullName);
        RegisterWatcher(builder, "ComponentsUpdaterFolderWatcherService", _ => Directory.CreateDirectory(Path.GetDirectoryName(paths.ComponentsUpdaterExePath)!).FullName);
        // The plugins folder is read from configuration at resolve time, so a path saved later is
        // used by the next watcher. An unset or missing folder gives a watcher that never fires.
        RegisterWatcher(builder, "IikoPluginsFolderWatcherService",
            ctx => ctx.Resolve<IConfigurationService>().Load().IikoPluginsFolderPath);
        // This folder is not created here, so the watcher stays silent until something else
        // creates it and a new watcher is resolved.
        RegisterWatcher(builder, "WindowsServicesFolderWatcherService", _ => paths.WindowsServicesPath);

        return builder;
    }

    /// <summary>
    /// ExternallyOwned stops Autofac from disposing the watcher; the resolver must call Dispose,
    /// which also completes the Changed stream.
    /// </summary>
    private static void RegisterWatcher(ContainerBuilder builder, string key, Func<IComponentContext, string?> folderPath) =>
        builder.Register(ctx => new FileSystemWatcherService(folderPath(ctx)))
            .Keyed<IFileSystemWatcherService>(key)
            .ExternallyOwned();
}
