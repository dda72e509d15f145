/*
 * Registers the device with the terminal server on a background task that the constructor starts.
 * It retries until one attempt succeeds or the object is disposed. Each attempt reloads the
 * configuration, so a server address or retry pause saved while the loop runs is picked up on the
 * next attempt. Failures, including a missing address, are logged and followed by a cancellable
 * pause.
 */
using App.Interfaces;
using App.Models;
using Serilog;
using Terminal.Sdk.Interfaces;

namespace App.Workers;

/// <summary>
/// В фоне регистрирует устройство (его идентификатор и ключ организации из конфигурации) на сервере терминалов,
/// повторяя попытку после паузы, пока она не удастся.
/// </summary>
public sealed class TerminalConnectLoopWorker : IDisposable
{
    private readonly ITerminalService _terminalService;
    private readonly IDeviceService _deviceService;
    private readonly IConfigurationService _configurationService;
    private readonly ILogger _logger;
    private readonly CancellationTokenSource _cancellation = new();

    /// <param name="socketServerUrl">Адрес сокет-сервера терминалов; в режиме HttpOnly не используется.</param>
    public TerminalConnectLoopWorker(
        ITerminalService terminalService,
        IDeviceService deviceService,
        IConfigurationService configurationService,
        ILogger logger,
        TerminalConnectMode mode,
        string? socketServerUrl)
    {
        _terminalService = terminalService;
        _deviceService = deviceService;
        _configurationService = configurationService;
        _logger = logger;

        _logger.Information("[Terminal] Connect loop started, mode {Mode}", mode);
        // The task is not awaited; Dispose stops it through the shared cancellation token.
        _ = Task.Run(() => RunAsync(_cancellation.Token));
    }

    private async Task RunAsync(CancellationToken cancellationToken)
    {
        while (!cancellationToken.IsCancellationRequested)
        {
            // This default applies when an attempt fails before the config is read, for example
            // when config.json fails to parse.
            var retryDelay = TimeSpan.FromSeconds(30);
            try
            {
                var config = _configurationService.Load();
                // A setting of 0 makes the next attempt follow immediately.
                retryDelay = TimeSpan.FromSeconds(config.TerminalConnectRetrySeconds);
                var deviceId = _deviceService.TryGetDeviceGuid();
                _terminalService.Connect(config.TerminalServerUrl, deviceId, config.OrganizationKey);
                _logger.Information("[Terminal] Device {DeviceId} registered on {TerminalServerUrl}", deviceId,
                    config.TerminalServerUrl);
                // Success ends the loop, and the worker does not register again afterwards.
                return;
            }
            catch (Exception ex)
            {
                _logger.Warning(ex, "[Terminal] Connect failed, retry in {RetryDelay}", retryDelay);
            }

            try
            {
                // Cancellation ends the pause early and stops the loop through the catch below.
                await Task.Delay(retryDelay, cancellationToken);
            }
            catch (OperationCanceledException)
            {
                return;
            }
        }
    }

    public void Dispose()
    {
        // Cancelling before disposing ends a pending delay; an attempt already in Connect still
        // runs to completion.
        _cancellation.Cancel();
        _cancellation.Dispose();
    }
}
