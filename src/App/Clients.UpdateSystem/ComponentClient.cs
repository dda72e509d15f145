/*
 * Fetches a partner's updater version and update manifest from the update server, and downloads
 * updater files to disk. Every call goes through the private Get helper, which sends a synchronous
 * GET request. Get reloads the configuration on each request, so a changed server address applies
 * on the next call. A 404 on the version request yields null, and any other failure throws from
 * EnsureSuccessStatusCode.
 */
using System.Net;
using System.Text.Json;
using App.Helpers;
using App.Interfaces;
using Clients.UpdateSystem.Interfaces;
using Clients.UpdateSystem.Models;

namespace Clients.UpdateSystem;

/// <summary>HTTP-клиент сервера системы обновлений; адрес сервера берётся из конфигурации.</summary>
public class ComponentClient : IComponentClient
{
    /// <summary>
    /// Web defaults match property names case-insensitively, so manifest JSON keys such as
    /// iikoPlugins bind to IikoPlugins.
    /// </summary>
    private static readonly JsonSerializerOptions JsonOptions = new(JsonSerializerDefaults.Web);

    private readonly IConfigurationService _configurationService;
    /// <summary>
    /// The client is built when this object is constructed, so it uses whatever TLS setting was in
    /// force at that moment.
    /// </summary>
    private readonly HttpClient _httpClient = OldTlcHelper.CreateHttpClient();

    public ComponentClient(IConfigurationService configurationService)
    {
        _configurationService = configurationService;
    }

    public string? GetUpdaterVersion(string partner)
    {
        using var response = Get($"updater/{partner}/version");
        if (response.StatusCode == HttpStatusCode.NotFound)
            return null;

        response.EnsureSuccessStatusCode();
        using var reader = new StreamReader(response.Content.ReadAsStream());
        // The body is trimmed, so a version sent with a trailing newline is returned without it.
        return reader.ReadToEnd().Trim();
    }

    public UpdateManifest GetUpdateManifest(string partner)
    {
        using var response = Get($"manifest/{partner}").EnsureSuccessStatusCode();
        // A JSON null body gives an empty manifest instead of null.
        return JsonSerializer.Deserialize<UpdateManifest>(response.Content.ReadAsStream(), JsonOptions) ?? new UpdateManifest();
    }

    public void DownloadUpdaterPackagesZip(string filePath) => Download("updater/packages.zip", filePath);

    public void DownloadUpdaterExe(string fileName, string filePath) => Download($"updater/{fileName}", filePath);

    private void Download(string relativeUrl, string filePath)
    {
        using var response = Get(relativeUrl).EnsureSuccessStatusCode();
        using var file = File.Create(filePath);
        response.Content.ReadAsStream().CopyTo(file);
    }

    private HttpResponseMessage Get(string relativeUrl)
    {
        var serverUrl = _configurationService.Load().UpdateServerUrl;
        if (string.IsNullOrWhiteSpace(serverUrl))
            throw new InvalidOperationException("Update server address (UpdateServerUrl) is not set in the config");

        var uri = new Uri(new Uri(serverUrl.TrimEnd('/') + "/"), relativeUrl);
        return _httpClient.Send(new HttpRequestMessage(HttpMethod.Get, uri));
    }
}
