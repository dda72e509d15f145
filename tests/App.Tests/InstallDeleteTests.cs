/*
 * Replays the calls of the Install and Delete buttons against a temporary base folder, the local
 * HTTP server, and the sc.exe that TestEnvironment puts first in PATH. It then checks files,
 * service state and folders. Prepare saves a config with the server URL, a plugins folder, and a
 * local manifest that names one plugin and one Windows service, and then starts the server. The
 * happy-path test writes the updater files into the server's data folder before Install. Delete is
 * expected to remove only the components the manifest names and to leave other folders alone.
 */
using System.IO.Compression;
using App.Helpers;
using App.Interfaces;
using App.Services;
using Autofac;
using Clients.UpdateSystem.Interfaces;
using Clients.UpdateSystem.Models;
using Xunit;

namespace App.Tests;

/// <summary>Вызовы кнопок «Установка» и «Деинсталляция» в порядке модели представления; sc.exe — заглушка из stubs/.</summary>
public class InstallDeleteTests
{
    /// <summary>
    /// Order matters here. Folders are created first, and both updater processes are stopped and
    /// their files deleted before anything new is downloaded. The package zip is then downloaded,
    /// unpacked over ServiceFolderPath, and followed by the exe download and the service install
    /// and start.
    /// </summary>
    private static void Install(IContainer container)
    {
        var updaterService = container.Resolve<IUpdaterService>();
        var updaterPathService = container.Resolve<IUpdaterPathService>();
        var configurationService = container.Resolve<IConfigurationService>();
        var componentClient = container.Resolve<IComponentClient>();

        updaterService.CreateAllNeedFolders();
        updaterService.KillAndDeleteComponentUpdaterProcess();
        updaterService.KillAndDeleteUpdaterProcess();
        // Loading and saving back writes a config file even when none existed, because Load on a
        // missing file gives an empty config (see SettingsTests).
        configurationService.Save(configurationService.Load());
        updaterService.LoadUpdaterPackagesZip(componentClient);
        // Unzip overwrites existing files, so the old Updater.Core.dll that the test places is
        // replaced.
        container.Resolve<IZipArchiveService>().Unzip(updaterPathService.TempUpdaterPackagesZipPath, updaterPathService.ServiceFolderPath);
        updaterService.LoadUpdaterExe(componentClient);
        updaterService.InstallAndRunUpdater();
    }

    /// <summary>
    /// Both updater processes are stopped and removed first; then the plugins and Windows services
    /// for the partner key are removed.
    /// </summary>
    private static void Delete(IContainer container)
    {
        var updaterService = container.Resolve<IUpdaterService>();
        updaterService.KillAndDeleteComponentUpdaterProcess();
        updaterService.KillAndDeleteUpdaterProcess();
        container.Resolve<IPluginService>().DeleteAllPlugins("lantavel");
        container.Resolve<IWindowsServiceService>().DeleteAllWindowsServices("lantavel");
    }

    /// <summary>
    /// The server starts after the config is saved. Files written into DataFolder later are still
    /// served, because the server opens each file only when a request arrives.
    /// </summary>
    private static IContainer Prepare(TestEnvironment environment, string pluginsFolder)
    {
        var container = environment.BuildContainer();
        TestEnvironment.Configure(container, config =>
        {
            config.UpdateServerUrl = environment.ServerUrl;
            config.IikoPluginsFolderPath = pluginsFolder;
            // With a local manifest no manifest file is needed on the server. Its plugin key and
            // service name decide what Delete removes.
            config.UpdateManifest = new UpdateManifest
            {
                IikoPlugins = { new IikoPlugin { Key = "Resto.Front.Api.Lantavel" } },
                WindowsServices = { new WindowsService { ServiceName = "LantavelSyncService" } }
            };
        });
        environment.StartServer();
        return container;
    }

    [Fact]
    public void InstallPutsTheUpdaterInPlaceAndDeleteRemovesThePartnersComponents()
    {
        using var environment = new TestEnvironment();
        var pluginsFolder = Path.Combine(environment.BaseFolder, "Plugins");
        var container = Prepare(environment, pluginsFolder);
        var paths = container.Resolve<IUpdaterPathService>();
        var servicesFolder = container.Resolve<IWindowsServicePathService>().WindowsServicesPath;

        // The two exe files have different contents so that the asserts can tell UpdaterExePath
        // and ComponentsUpdaterExePath apart.
        environment.WriteServerFile("updater/UpdaterWindowsService.exe", "updater");
        environment.WriteServerFile("updater/UpdaterComponents.exe", "components");
        // The zip holds one entry whose content, "new", differs from the existing file written
        // just below, so the later assert proves that the file was overwritten.
        using (var zip = ZipFile.Open(Path.Combine(environment.DataFolder, "updater", "packages.zip"), ZipArchiveMode.Create))
        using (var writer = new StreamWriter(zip.CreateEntry("Updater.Core.dll").Open()))
            writer.Write("new");
        Directory.CreateDirectory(paths.ServiceFolderPath);
        File.WriteAllText(Path.Combine(paths.ServiceFolderPath, "Updater.Core.dll"), "old");

        Install(container);

        Assert.Equal("new", File.ReadAllText(Path.Combine(paths.ServiceFolderPath, "Updater.Core.dll")));
        Assert.Equal("updater", File.ReadAllText(paths.UpdaterExePath));
        Assert.Equal("components", File.ReadAllText(paths.ComponentsUpdaterExePath));
        // Run(true, "query", ...) calls sc, and the updater service must report RUNNING after
        // Install.
        Assert.Contains("RUNNING", ServiceControlHelper.Run(true, "query", UpdaterService.UpdaterServiceName).Output);

        // Компоненты, которые ставит обновлятор: из манифеста и чужие.
        Directory.CreateDirectory(Path.Combine(pluginsFolder, "Resto.Front.Api.Lantavel"));
        Directory.CreateDirectory(Path.Combine(pluginsFolder, "Resto.Front.Api.Other"));
        Directory.CreateDirectory(Path.Combine(servicesFolder, "LantavelSyncService"));
        Directory.CreateDirectory(Path.Combine(servicesFolder, "OtherService"));
        // Creates and starts the manifest's service under sc, with the updater exe path as
        // binPath, so that Delete has a running service to stop and remove.
        ServiceControlHelper.Run(true, "create", "LantavelSyncService", "binPath=", paths.UpdaterExePath);
        ServiceControlHelper.Run(true, "start", "LantavelSyncService");

        Delete(container);

        Assert.False(File.Exists(paths.UpdaterExePath));
        Assert.False(File.Exists(paths.ComponentsUpdaterExePath));
        // Only the manifest-named plugin and service go. The two Other folders checked below must
        // survive, so Delete does not clear the whole plugins or services folder.
        Assert.False(ServiceControlHelper.Exists(UpdaterService.UpdaterServiceName));
        Assert.False(ServiceControlHelper.Exists("LantavelSyncService"));
        Assert.False(Directory.Exists(Path.Combine(pluginsFolder, "Resto.Front.Api.Lantavel")));
        Assert.False(Directory.Exists(Path.Combine(servicesFolder, "LantavelSyncService")));
        Assert.True(Directory.Exists(Path.Combine(pluginsFolder, "Resto.Front.Api.Other")));
        Assert.True(Directory.Exists(Path.Combine(servicesFolder, "OtherService")));
    }

    [Fact]
    public void MissingDownloadMakesInstallThrowBeforeTheServiceIsCreated()
    {
        // The sc state folder is set once per test process in TestEnvironment's static
        // constructor, so service names persist between tests; the test above removes the ones it
        // creates.
        using var environment = new TestEnvironment();
        var container = Prepare(environment, Path.Combine(environment.BaseFolder, "Plugins"));

        // The server runs but holds no updater files, so the first download gets a 404 and is
        // expected to surface as HttpRequestException. The updater service must not exist
        // afterwards, because the downloads come before InstallAndRunUpdater in Install.
        Assert.ThrowsAny<HttpRequestException>(() => Install(container));
        Assert.False(ServiceControlHelper.Exists(UpdaterService.UpdaterServiceName));
    }
}
