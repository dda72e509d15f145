/*
 * Computes every updater and Windows service path from one base folder, so changing the base moves
 * them all together. For a base B, the updater is B\UpdaterService\UpdaterWindowsService.exe and
 * the components updater is B\UpdaterComponents\UpdaterComponents.exe. The packages zip is
 * B\Temp\UpdaterPackages.zip, and services go under B\WindowsServices.
 */
using App.Interfaces;

namespace App.Services;

/// <summary>Пути обновлятора и Windows-сервисов от одной базовой папки (на Windows — CommonApplicationData\lantavel).</summary>
public class PathService : IUpdaterPathService, IWindowsServicePathService
{
    private readonly string _baseFolderPath;

    public PathService(string baseFolderPath)
    {
        _baseFolderPath = baseFolderPath;
    }

    public string ServiceFolderPath => Path.Combine(_baseFolderPath, "UpdaterService");

    public string UpdaterExePath => Path.Combine(ServiceFolderPath, "UpdaterWindowsService.exe");

    public string ComponentsUpdaterExePath => Path.Combine(_baseFolderPath, "UpdaterComponents", "UpdaterComponents.exe");

    public string TempUpdaterPackagesZipPath => Path.Combine(_baseFolderPath, "Temp", "UpdaterPackages.zip");

    public string WindowsServicesPath => Path.Combine(_baseFolderPath, "WindowsServices");
}
