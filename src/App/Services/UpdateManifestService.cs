/*
 * Supplies a partner's plugins and Windows services from a manifest chosen on each call. A
 * manifest stored in configuration takes precedence; otherwise the server's manifest is fetched.
 * Server failures are logged as warnings and turned into an empty manifest, so callers get empty
 * lists instead of exceptions. Nothing is cached, so each call reloads the configuration and may
 * contact the server.
 */
using App.Interfaces;
using Clients.UpdateSystem.Interfaces;
using Clients.UpdateSystem.Models;
using Serilog;

namespace App.Services;

/// <summary>Манифест партнёра: локальный из конфигурации, если он задан, иначе с сервера.</summary>
public class UpdateManifestService : IUpdateManifestService
{
    private readonly IConfigurationService _configurationService;
    private readonly IComponentClient _componentClient;
    private readonly ILogger _logger;

    public UpdateManifestService(IConfigurationService configurationService, IComponentClient componentClient, ILogger logger)
    {
        _configurationService = configurationService;
        _componentClient = componentClient;
        _logger = logger;
    }

    public IEnumerable<IikoPlugin> GetPluginsToInstall(string partner) => GetManifest(partner).IikoPlugins;

    public IEnumerable<WindowsService> GetWindowsServicesToInstall(string partner) => GetManifest(partner).WindowsServices;

    private UpdateManifest GetManifest(string partner)
    {
        var localManifest = _configurationService.Load().UpdateManifest;
        // The local manifest ignores the partner argument and is used even when its lists are
        // empty.
        if (localManifest != null)
            return localManifest;

        try
        {
            return _componentClient.GetUpdateManifest(partner);
        }
        catch (Exception ex)
        {
            // Без манифеста список компонентов пуст, но окно продолжает загрузку (проверка версии покажет ошибку связи).
            _logger.Warning(ex, "[SetUp] Update manifest for {Partner} is unavailable", partner);
            return new UpdateManifest();
        }
    }
}
