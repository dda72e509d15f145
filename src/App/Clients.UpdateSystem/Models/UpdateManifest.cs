namespace Clients.UpdateSystem.Models;

/// <summary>Манифест обновлений партнёра: какие компоненты ставить.</summary>
public class UpdateManifest
{
    public List<IikoPlugin> IikoPlugins { get; set; } = new();

    public List<WindowsService> WindowsServices { get; set; } = new();
}
