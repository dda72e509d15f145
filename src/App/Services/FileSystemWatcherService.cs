/*
 * Turns file system events in one folder into a Changed stream of Unit values that say nothing
 * about which file or event was involved. The folder must exist when the object is built;
 * otherwise no watcher is made, and the stream only completes on Dispose.
 */
using System.Reactive;
using System.Reactive.Subjects;
using App.Interfaces;

namespace App.Services;

/// <summary>Наблюдатель за папкой; для несуществующей папки никогда не срабатывает.</summary>
public sealed class FileSystemWatcherService : IFileSystemWatcherService
{
    private readonly Subject<Unit> _changed = new();
    private readonly FileSystemWatcher? _watcher;

    public FileSystemWatcherService(string? folderPath)
    {
        if (string.IsNullOrWhiteSpace(folderPath) || !Directory.Exists(folderPath))
            return;

        _watcher = new FileSystemWatcher(folderPath);
        _watcher.Created += OnChanged;
        _watcher.Changed += OnChanged;
        _watcher.Deleted += OnChanged;
        _watcher.Renamed += OnChanged;
        _watcher.EnableRaisingEvents = true;
    }

    public IObservable<Unit> Changed => _changed;

    /// <summary>
    /// All four event kinds funnel here, so subscribers cannot tell a create from a delete.
    /// </summary>
    private void OnChanged(object sender, FileSystemEventArgs e) => _changed.OnNext(Unit.Default);

    public void Dispose()
    {
        _watcher?.Dispose();
        _changed.OnCompleted();
    }
}
