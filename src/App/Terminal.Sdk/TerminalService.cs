/*
 * Registers a device with the terminal server by POSTing its id and organization key as JSON to
 * terminal/connect under the given address. Any non-success status throws.
 */
using System.Net.Http.Json;
using App.Helpers;
using Terminal.Sdk.Interfaces;

namespace Terminal.Sdk;

/// <summary>Регистрация устройства на сервере терминалов по HTTP.</summary>
public class TerminalService : ITerminalService
{
    private readonly HttpClient _httpClient = OldTlcHelper.CreateHttpClient();

    public void Connect(string? serverUrl, Guid deviceId, string? organizationKey)
    {
        if (string.IsNullOrWhiteSpace(serverUrl))
            throw new InvalidOperationException("Terminal server address (TerminalServerUrl) is not set in the config");

        var request = new HttpRequestMessage(HttpMethod.Post, new Uri(new Uri(serverUrl.TrimEnd('/') + "/"), "terminal/connect"))
        {
            // JsonContent uses web defaults, so the body keys are deviceId and organizationKey,
            // and a missing key is sent as null.
            Content = JsonContent.Create(new { DeviceId = deviceId, OrganizationKey = organizationKey })
        };
        using var response = _httpClient.Send(request);
        response.EnsureSuccessStatusCode();
    }
}
