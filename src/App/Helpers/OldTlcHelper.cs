using System.Security.Authentication;
using Serilog;

namespace App.Helpers;

/// <summary>TLS 1.2 для HTTP-запросов на старых терминалах Windows, где он не включён по умолчанию.</summary>
public static class OldTlcHelper
{
    private static SslProtocols _sslProtocols = SslProtocols.None;

    public static void SetOldTlc(ILogger logger)
    {
        _sslProtocols = SslProtocols.Tls12 | SslProtocols.Tls13;
        logger.Information("[SetUp] HTTP requests use {SslProtocols}", _sslProtocols);
    }

    /// <summary>HttpClient с протоколами, заданными SetOldTlc (до него — протоколы системы).</summary>
    public static HttpClient CreateHttpClient() =>
        new(new SocketsHttpHandler { SslOptions = { EnabledSslProtocols = _sslProtocols } })
        {
            Timeout = TimeSpan.FromSeconds(30)
        };
}
