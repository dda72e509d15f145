// Заглушка: стоит вместо сервера системы обновлений и сервера терминалов, которых на этих машинах нет.
// Небольшой HTTP-сервер на 127.0.0.1: на GET отдаёт файл из папки данных по тому же относительному пути
// (manifest/<партнёр>, updater/<партнёр>/version, updater/packages.zip, updater/<имя>.exe), 404 — если файла нет;
// POST terminal/connect дописывает тело запроса строкой в terminal/connects.log папки данных.
using System.Net;

namespace Stubs.UpdateServer;

public sealed class UpdateServer : IDisposable
{
    private readonly HttpListener _listener = new();
    private readonly string _dataFolder;

    public UpdateServer(string dataFolder, int port)
    {
        _dataFolder = Path.GetFullPath(dataFolder);
        _listener.Prefixes.Add($"http://127.0.0.1:{port}/");
    }

    public void Start()
    {
        _listener.Start();
        _ = Task.Run(ListenAsync);
    }

    private async Task ListenAsync()
    {
        while (_listener.IsListening)
        {
            HttpListenerContext context;
            try
            {
                context = await _listener.GetContextAsync();
            }
            catch (Exception) when (!_listener.IsListening)
            {
                return;
            }

            using var response = context.Response;
            try
            {
                Handle(context.Request, response);
            }
            catch (Exception)
            {
                response.StatusCode = 500;
            }
        }
    }

    private void Handle(HttpListenerRequest request, HttpListenerResponse response)
    {
        var relativePath = Uri.UnescapeDataString(request.Url!.AbsolutePath).TrimStart('/');
        if (request.HttpMethod == "POST" && relativePath == "terminal/connect")
        {
            using var reader = new StreamReader(request.InputStream);
            var logPath = Path.Combine(_dataFolder, "terminal", "connects.log");
            Directory.CreateDirectory(Path.GetDirectoryName(logPath)!);
            lock (_listener)
                File.AppendAllText(logPath, reader.ReadToEnd().ReplaceLineEndings(" ") + Environment.NewLine);
            return;
        }

        var filePath = Path.GetFullPath(Path.Combine(_dataFolder, relativePath));
        if (request.HttpMethod != "GET" || !filePath.StartsWith(_dataFolder + Path.DirectorySeparatorChar) || !File.Exists(filePath))
        {
            response.StatusCode = 404;
            return;
        }

        using var file = File.OpenRead(filePath);
        response.ContentLength64 = file.Length;
        file.CopyTo(response.OutputStream);
    }

    public void Dispose() => _listener.Close();
}
