namespace Clients.UpdateSystem.Models;

/// <summary>Плагин iiko из манифеста обновлений.</summary>
public class IikoPlugin
{
    public string Key { get; set; } = string.Empty;

    public string? Version { get; set; }

    public bool SpecificVersion { get; set; }
}
