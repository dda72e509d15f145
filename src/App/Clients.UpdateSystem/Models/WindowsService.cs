/*
 * Holds one manifest entry; its ServiceName is used both as the sc.exe service name and as its
 * folder name.
 */
namespace Clients.UpdateSystem.Models;

/// <summary>Windows-сервис из манифеста обновлений.</summary>
public class WindowsService
{
    public string ServiceName { get; set; } = string.Empty;

    public string? Version { get; set; }

    public bool SpecificVersion { get; set; }
}
