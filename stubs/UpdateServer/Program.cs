// Запуск заглушки: dotnet run --project stubs/UpdateServer -- <папка данных> <порт>
if (args.Length != 2 || !int.TryParse(args[1], out var port))
{
    Console.Error.WriteLine("usage: UpdateServer <data folder> <port>");
    return 2;
}

using var server = new Stubs.UpdateServer.UpdateServer(args[0], port);
server.Start();
Console.WriteLine($"Update server stand-in: http://127.0.0.1:{port}/ serving {Path.GetFullPath(args[0])}; Ctrl+C stops it");
var stop = new ManualResetEventSlim();
Console.CancelKeyPress += (_, e) => { e.Cancel = true; stop.Set(); };
stop.Wait();
return 0;
