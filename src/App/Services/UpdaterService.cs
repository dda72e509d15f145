/*
 * Manages the updater's two executables and its Windows service. It creates folders, stops and
 * removes old copies, downloads new executables through a client passed in by the caller, and
 * registers the updater as an auto-start service. Each file name requested from the server equals
 * the local file name. The expected order is folders, removal, download, then
 * InstallAndRunUpdater, because Run throws when sc create reports an error, such as a service that
 * already exists.
 */
using System.Diagnostics;
using App.Helpers;
using App.Interfaces;
using Clients.UpdateSystem.Interfaces;
using Serilog;

namespace App.Services;

/// <summary>Обновлятор: Windows-сервис UpdaterWindowsService.exe и обновлятор компонентов UpdaterComponents.exe.</summary>
public class UpdaterService : IUpdaterService
{
    public const string UpdaterServiceName = "LantavelUpdater";
    public const string ComponentsUpdaterServiceName = "LantavelComponentsUpdater";

    private readonly IUpdaterPathService _updaterPathService;
    private readonly IWindowsServicePathService _windowsServicePathService;
    private readonly ILogger _logger;

    public UpdaterService(IUpdaterPathService updaterPathService, IWindowsServicePathService windowsServicePathService, ILogger logger)
    {
        _updaterPathService = updaterPathService;
        _windowsServicePathService = windowsServicePathService;
        _logger = logger;
    }

    public void CreateAllNeedFolders()
    {
        Directory.CreateDirectory(_updaterPathService.ServiceFolderPath);
        // Only parent folders are created here; the executables themselves arrive through
        // LoadUpdaterExe.
        Directory.CreateDirectory(Path.GetDirectoryName(_updaterPathService.ComponentsUpdaterExePath)!);
        Directory.CreateDirectory(Path.GetDirectoryName(_updaterPathService.TempUpdaterPackagesZipPath)!);
        Directory.CreateDirectory(_windowsServicePathService.WindowsServicesPath);
    }

    public void KillAndDeleteComponentUpdaterProcess() =>
        KillAndDelete(ComponentsUpdaterServiceName, _updaterPathService.ComponentsUpdaterExePath);

    public void KillAndDeleteUpdaterProcess() =>
        KillAndDelete(UpdaterServiceName, _updaterPathService.UpdaterExePath);

    /// <summary>
    /// The Temp folder must already exist from CreateAllNeedFolders, because File.Create does not
    /// create folders.
    /// </summary>
    public void LoadUpdaterPackagesZip(IComponentClient client) =>
        client.DownloadUpdaterPackagesZip(_updaterPathService.TempUpdaterPackagesZipPath);

    public void LoadUpdaterExe(IComponentClient client)
    {
        // Each file is requested under its local name, e.g. updater/UpdaterWindowsService.exe is
        // saved into the UpdaterService folder.
        client.DownloadUpdaterExe(Path.GetFileName(_updaterPathService.UpdaterExePath), _updaterPathService.UpdaterExePath);
        client.DownloadUpdaterExe(Path.GetFileName(_updaterPathService.ComponentsUpdaterExePath),
            _updaterPathService.ComponentsUpdaterExePath);
    }

    public void InstallAndRunUpdater()
    {
        // Only the updater gets a service here; the components updater name is used only for
        // removal. ArgumentList passes binPath= and the path as separate arguments and quotes a
        // path that contains spaces.
        ServiceControlHelper.Run(true, "create", UpdaterServiceName, "binPath=", _updaterPathService.UpdaterExePath, "start=", "auto");
        ServiceControlHelper.Run(true, "start", UpdaterServiceName);
        _logger.Information("[SetUp] Updater service {ServiceName} installed and started", UpdaterServiceName);
    }

    private void KillAndDelete(string serviceName, string exePath)
    {
        ServiceControlHelper.StopAndDelete(serviceName);

        // Processes are matched by file name without extension, so a matching process is killed
        // wherever it was started from. Kill(true) also ends child processes, and the wait lets
        // the file be deleted afterwards.
        foreach (var process in Process.GetProcessesByName(Path.GetFileNameWithoutExtension(exePath)))
        {
            using (process)
            {
                process.Kill(true);
                process.WaitForExit();
            }
        }

        if (File.Exists(exePath))
            File.Delete(exePath);

        _logger.Information("[SetUp] {ServiceName} stopped and removed", serviceName);
    }
}
