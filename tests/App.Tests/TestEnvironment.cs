/*
 * Gives each test its own temporary base folder, a server data folder inside it, and a loopback
 * port that was free at construction. It builds containers the way the program does. On Dispose it
 * disposes every container and server it created, in reverse order, and then deletes the base
 * folder. A static constructor runs once per test process: it puts the stubs folder first in PATH
 * and points SC_STATE_DIR at one fresh temp folder, which every test in the run then shares.
 */
using System.Net;
using System.Net.Sockets;
using App.Extensions.Builder;
using App.Interfaces;
using App.Models.Config;
using Autofac;

namespace App.Tests;

/// <summary>Временная базовая папка, контейнер как в программе, свободный порт; stubs/ в PATH для sc.exe.</summary>
public sealed class TestEnvironment : IDisposable
{
    static TestEnvironment()
    {
        var root = new DirectoryInfo(System.AppContext.BaseDirectory);
        // Walks up from the output folder until stubs/sc.exe is found. If no such folder exists,
        // Parent becomes null past the root and the loop throws.
        while (!File.Exists(Path.Combine(root.FullName, "stubs", "sc.exe")))
            root = root.Parent!;
        Environment.SetEnvironmentVariable("PATH",
            Path.Combine(root.FullName, "stubs") + Path.PathSeparator + Environment.GetEnvironmentVariable("PATH"));
        Environment.SetEnvironmentVariable("SC_STATE_DIR", Directory.CreateTempSubdirectory("sc-state-").FullName);
    }

    public TestEnvironment()
    {
        BaseFolder = Directory.CreateTempSubdirectory("setup-tests-").FullName;
        DataFolder = Directory.CreateDirectory(Path.Combine(BaseFolder, "server-data")).FullName;
        // Binding port 0 lets the OS pick a free port. The listener is stopped at once so that the
        // HTTP server can bind that port later.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        Port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        // No trailing slash; the server adds "/" to its own prefix.
        ServerUrl = $"http://127.0.0.1:{Port}";
    }

    public string BaseFolder { get; }

    public string DataFolder { get; }

    public int Port { get; }

    public string ServerUrl { get; }

    /// <summary>
    /// Holds containers and servers in creation order so that Dispose can undo them in reverse.
    /// </summary>
    private readonly List<IDisposable> _disposables = new();

    /// <summary>Контейнер так, как его собирает App: ServicesContext.AddServices.</summary>
    public IContainer BuildContainer(Action<ContainerBuilder>? register = null)
    {
        // register runs after AddServices, and Autofac lets the last registration of a service win
        // by default, so a test can replace or add registrations.
        var builder = ServicesContext.AddServices(new ContainerBuilder(), BaseFolder);
        register?.Invoke(builder);
        var container = builder.Build();
        _disposables.Add(container);
        return container;
    }

    /// <summary>Меняет сохранённую конфигурацию так же, как это делает программа: загрузить, изменить, сохранить.</summary>
    public static void Configure(IContainer container, Action<UpdaterConfig> change)
    {
        var configurationService = container.Resolve<IConfigurationService>();
        var config = configurationService.Load();
        change(config);
        configurationService.Save(config);
    }

    public void StartServer()
    {
        // Serves DataFolder on the port picked in the constructor; the server is disposed with the
        // environment.
        var server = new Stubs.UpdateServer.UpdateServer(DataFolder, Port);
        server.Start();
        _disposables.Add(server);
    }

    public void WriteServerFile(string relativePath, string content)
    {
        var path = Path.Combine(DataFolder, relativePath);
        Directory.CreateDirectory(Path.GetDirectoryName(path)!);
        File.WriteAllText(path, content);
    }

    /// <summary>
    /// Polls every 50 ms. It returns true as soon as the condition holds, and false once the
    /// timeout (10 s by default) has passed. A condition already true returns at once without
    /// sleeping.
    /// </summary>
    public static bool WaitUntil(Func<bool> condition, int timeoutMilliseconds = 10000)
    {
        var deadline = DateTime.UtcNow.AddMilliseconds(timeoutMilliseconds);
        while (!condition())
        {
            if (DateTime.UtcNow > deadline)
                return false;
            Thread.Sleep(50);
        }

        return true;
    }

    public void Dispose()
    {
        // Containers and servers are disposed in reverse order of creation before the base folder,
        // which holds the server data, is deleted.
        foreach (var disposable in Enumerable.Reverse(_disposables))
            disposable.Dispose();
        // Recursive delete, so everything written under BaseFolder goes with it.
        Directory.Delete(BaseFolder, true);
    }
}
