/*
 * Runs the container built as the program builds it against a temporary base folder and the local
 * HTTP server from TestEnvironment. It checks that the update manifest is read from the server, or
 * from the saved config when one is saved there, and that the updater version is reported or
 * fails. It also checks that keyed folder watchers raise Changed. Each test saves its config
 * through Connect or TestEnvironment.Configure before it resolves the service under test. Server
 * files go into DataFolder under the relative path that the server maps from the request URL.
 */
using App.Interfaces;
using Autofac;
using Clients.UpdateSystem.Interfaces;
using Clients.UpdateSystem.Models;
using Xunit;

namespace App.Tests;

public class ComponentsTests
{
    /// <summary>
    /// Holds one plugin, pinned to 1.2.0 with specificVersion true, and one Windows service with no
    /// version fields at all.
    /// </summary>
    private const string ServerManifest =
        """{"iikoPlugins":[{"key":"Resto.Front.Api.Lantavel","version":"1.2.0","specificVersion":true}],"windowsServices":[{"serviceName":"LantavelSync"}]}""";

    /// <summary>
    /// Builds a fresh container over the environment's base folder and saves a config that points
    /// at ServerUrl, with localManifest saved as given (null by default). The URL is saved even
    /// when no server was started, so the no-server tests get a refused connection rather than a
    /// missing setting.
    /// </summary>
    private static IContainer Connect(TestEnvironment environment, UpdateManifest? localManifest = null)
    {
        var container = environment.BuildContainer();
        TestEnvironment.Configure(container, config =>
        {
            config.UpdateServerUrl = environment.ServerUrl;
            config.UpdateManifest = localManifest;
        });
        return container;
    }

    [Fact]
    public void ManifestComesFromTheServer()
    {
        using var environment = new TestEnvironment();
        // The server answers GET manifest/<partner> with this file, so the partner key passed to
        // the service below must equal that path segment.
        environment.WriteServerFile("manifest/lantavel", ServerManifest);
        environment.StartServer();
        var manifestService = Connect(environment).Resolve<IUpdateManifestService>();

        // Assert.Single fails on zero items or on several, so the server's one plugin must come
        // back alone.
        var plugin = Assert.Single(manifestService.GetPluginsToInstall("lantavel"));
        var service = Assert.Single(manifestService.GetWindowsServicesToInstall("lantavel"));

        Assert.Equal(("Resto.Front.Api.Lantavel", "1.2.0", true), (plugin.Key, plugin.Version, plugin.SpecificVersion));
        Assert.Equal("LantavelSync", service.ServiceName);
        // The JSON entry has no specificVersion field, so false is expected.
        Assert.False(service.SpecificVersion);
    }

    [Fact]
    public void LocalManifestWinsOverTheServer()
    {
        using var environment = new TestEnvironment();
        environment.WriteServerFile("manifest/lantavel", ServerManifest);
        environment.StartServer();
        // This local manifest has one plugin and no Windows services. The empty services result
        // below therefore shows that the whole server manifest is replaced, not merged list by
        // list.
        var localManifest = new UpdateManifest { IikoPlugins = { new IikoPlugin { Key = "Local.Plugin" } } };
        var manifestService = Connect(environment, localManifest).Resolve<IUpdateManifestService>();

        Assert.Equal("Local.Plugin", Assert.Single(manifestService.GetPluginsToInstall("lantavel")).Key);
        Assert.Empty(manifestService.GetWindowsServicesToInstall("lantavel"));
    }

    [Fact]
    public void NoServerGivesAnEmptyListSoTheWindowGoesOnLoading()
    {
        using var environment = new TestEnvironment();
        // StartServer is never called, so nothing listens on Port. The manifest service is
        // expected to return an empty list here instead of throwing.
        var manifestService = Connect(environment).Resolve<IUpdateManifestService>();

        Assert.Empty(manifestService.GetPluginsToInstall("lantavel"));
    }

    [Fact]
    public void UpdaterVersionComesBackOrIsUnavailable()
    {
        using var environment = new TestEnvironment();
        // The same client instance is used before and after the server starts, so an earlier
        // failed request must not stop later ones from working.
        var client = Connect(environment).Resolve<IComponentClient>();

        // Сервер не отвечает: проверка версии падает («не удалось проверить»).
        Assert.ThrowsAny<HttpRequestException>(() => client.GetUpdaterVersion("lantavel"));

        environment.StartServer();
        // The server is up but has no version file, so it answers 404. That 404 is expected to
        // come back as null, while the refused connection above throws.
        Assert.Null(client.GetUpdaterVersion("lantavel"));

        environment.WriteServerFile("updater/lantavel/version", "2.7.0.1\n");
        // The file ends with a newline and the expected value has none, so the response must come
        // back trimmed.
        Assert.Equal("2.7.0.1", client.GetUpdaterVersion("lantavel"));
    }

    [Fact]
    public void PluginsFolderWatcherFiresOnChangesUntilDisposed()
    {
        using var environment = new TestEnvironment();
        // The folder exists before the config names it and before the watcher is resolved.
        var pluginsFolder = Directory.CreateDirectory(Path.Combine(environment.BaseFolder, "Plugins")).FullName;
        var container = environment.BuildContainer();
        TestEnvironment.Configure(container, config => config.IikoPluginsFolderPath = pluginsFolder);

        var watcher = container.ResolveKeyed<IFileSystemWatcherService>("IikoPluginsFolderWatcherService");
        var changes = 0;
        // The count is changed with Interlocked because the callback may run on a thread other
        // than the test thread, which reads the count in WaitUntil.
        using var subscription = watcher.Changed.Subscribe(_ => Interlocked.Increment(ref changes));
        Directory.CreateDirectory(Path.Combine(pluginsFolder, "Resto.Front.Api.Lantavel"));
        // WaitUntil polls every 50 ms for up to 10 s by default.
        Assert.True(TestEnvironment.WaitUntil(() => changes > 0));

        // Disposed by hand instead of by using, so that events after Dispose can be checked: the
        // count is snapshotted, a file is written, and the count must not grow in the next 500 ms.
        watcher.Dispose();
        var afterDispose = changes;
        File.WriteAllText(Path.Combine(pluginsFolder, "late.txt"), "x");
        Thread.Sleep(500);
        Assert.Equal(afterDispose, changes);
    }

    [Fact]
    public void ComponentsUpdaterWatcherResolvedOnAFreshBaseFolderFiresWhenTheExeIsWritten()
    {
        using var environment = new TestEnvironment();
        var container = environment.BuildContainer();
        // The exe path is taken while the base folder is still fresh, and the watcher is resolved
        // before the exe's folder exists.
        var exePath = container.Resolve<IUpdaterPathService>().ComponentsUpdaterExePath;

        using var watcher = container.ResolveKeyed<IFileSystemWatcherService>("ComponentsUpdaterFolderWatcherService");
        var changes = 0;
        using var subscription = watcher.Changed.Subscribe(_ => Interlocked.Increment(ref changes));
        // The folder is created only after the watcher was resolved, and the watcher is still
        // expected to report the exe being written.
        Directory.CreateDirectory(Path.GetDirectoryName(exePath)!);
        File.WriteAllText(exePath, "exe");

        Assert.True(TestEnvironment.WaitUntil(() => changes > 0));
    }

    [Fact]
    public void WatcherOfAMissingFolderNeverFires()
    {
        using var environment = new TestEnvironment();

        // В конфигурации ещё нет папки плагинов.
        using var watcher = environment.BuildContainer().ResolveKeyed<IFileSystemWatcherService>("IikoPluginsFolderWatcherService");
        var fired = false;
        using var subscription = watcher.Changed.Subscribe(_ => fired = true);
        // No plugins folder is configured, so a file written into the base folder must not raise
        // Changed. The fixed 300 ms sleep is the only way to wait for an event that should never
        // come.
        File.WriteAllText(Path.Combine(environment.BaseFolder, "file.txt"), "x");
        Thread.Sleep(300);

        Assert.False(fired);
    }
}
