using Clients.UpdateSystem.Models;

namespace Clients.UpdateSystem.Interfaces;

/// <summary>Клиент сервера системы обновлений.</summary>
public interface IComponentClient
{
    /// <summary>Последняя версия установщика; null, если сервер её не знает.</summary>
    string? GetUpdaterVersion(string partner);

    UpdateManifest GetUpdateManifest(string partner);

    void DownloadUpdaterPackagesZip(string filePath);

    void DownloadUpdaterExe(string fileName, string filePath);
}
