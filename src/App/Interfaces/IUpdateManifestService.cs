using Clients.UpdateSystem.Models;

namespace App.Interfaces;

/// <summary>Компоненты, которые манифест обновлений называет для партнёра.</summary>
public interface IUpdateManifestService
{
    IEnumerable<IikoPlugin> GetPluginsToInstall(string partner);

    IEnumerable<WindowsService> GetWindowsServicesToInstall(string partner);
}
