/*
 * Removes a partner's iiko plugin folders by joining the plugins folder from configuration with
 * each plugin key the manifest names.
 */
using App.Interfaces;

namespace App.Services;

public class PluginService : IPluginService
{
    private readonly IConfigurationService _configurationService;
    private readonly IUpdateManifestService _updateManifestService;

    public PluginService(IConfigurationService configurationService, IUpdateManifestService updateManifestService)
    {
        _configurationService = configurationService;
        _updateManifestService = updateManifestService;
    }

    /// <summary>Удаляет из папки плагинов iiko папки плагинов, которые манифест называет для партнёра.</summary>
    public void DeleteAllPlugins(string partner)
    {
        var pluginsFolderPath = _configurationService.Load().IikoPluginsFolderPath;
        // Without a configured, existing plugins folder nothing is deleted and no error is raised.
        if (string.IsNullOrWhiteSpace(pluginsFolderPath) || !Directory.Exists(pluginsFolderPath))
            return;

        // With the registered manifest service, an unreachable server yields an empty list, so
        // nothing is deleted.
        foreach (var plugin in _updateManifestService.GetPluginsToInstall(partner))
        {
            // The key is used directly as a folder name: key K under plugins folder P removes P\K
            // and everything inside it.
            var pluginFolderPath = Path.Combine(pluginsFolderPath, plugin.Key);
            if (Directory.Exists(pluginFolderPath))
                Directory.Delete(pluginFolderPath, true);
        }
    }
}
