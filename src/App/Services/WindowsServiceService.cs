/*
 * Uninstalls a partner's Windows services. For each service the manifest names, it stops and
 * deletes the service through sc.exe and then removes that service's folder under the Windows
 * services path.
 */
using App.Helpers;
using App.Interfaces;

namespace App.Services;

public class WindowsServiceService : IWindowsServiceService
{
    private readonly IWindowsServicePathService _windowsServicePathService;
    private readonly IUpdateManifestService _updateManifestService;

    public WindowsServiceService(IWindowsServicePathService windowsServicePathService, IUpdateManifestService updateManifestService)
    {
        _windowsServicePathService = windowsServicePathService;
        _updateManifestService = updateManifestService;
    }

    /// <summary>Останавливает и удаляет Windows-сервисы партнёра из манифеста и удаляет их папки.</summary>
    public void DeleteAllWindowsServices(string partner)
    {
        foreach (var windowsService in _updateManifestService.GetWindowsServicesToInstall(partner))
        {
            // A service that is not installed is skipped, but a failed delete throws and ends the
            // loop, so later services stay in place.
            ServiceControlHelper.StopAndDelete(windowsService.ServiceName);

            // The folder is named after the service: service S under base W is W\S.
            var serviceFolderPath = Path.Combine(_windowsServicePathService.WindowsServicesPath, windowsService.ServiceName);
            if (Directory.Exists(serviceFolderPath))
                Directory.Delete(serviceFolderPath, true);
        }
    }
}
