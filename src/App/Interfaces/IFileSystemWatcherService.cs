using System.Reactive;

namespace App.Interfaces;

/// <summary>Следит за папкой: Changed срабатывает при создании, изменении, удалении и переименовании в ней.</summary>
public interface IFileSystemWatcherService : IDisposable
{
    IObservable<Unit> Changed { get; }
}
