using Clients.UpdateSystem.Models;

namespace App.Models.Config;

/// <summary>Конфигурация обновлятора (config.json в папке сервиса обновлятора).</summary>
public class UpdaterConfig
{
    public string? IikoPluginsFolderPath { get; set; }

    public string? IikoCashServerFolderPath { get; set; }

    public string? OrganizationKey { get; set; }

    /// <summary>Локальный манифест: если задан, заменяет манифест с сервера.</summary>
    public UpdateManifest? UpdateManifest { get; set; }

    /// <summary>Адрес сервера системы обновлений.</summary>
    public string? UpdateServerUrl { get; set; }

    /// <summary>Адрес сервера терминалов.</summary>
    public string? TerminalServerUrl { get; set; }

    /// <summary>Пауза перед новой попыткой подключения к серверу терминалов, в секундах.</summary>
    public int TerminalConnectRetrySeconds { get; set; } = 30;
}
