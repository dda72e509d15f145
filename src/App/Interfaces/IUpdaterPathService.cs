/*
 * Exposes the fixed updater file and folder paths that PathService computes from its base folder.
 */
namespace App.Interfaces;

/// <summary>Пути обновлятора.</summary>
public interface IUpdaterPathService
{
    string ServiceFolderPath { get; }

    string UpdaterExePath { get; }

    string ComponentsUpdaterExePath { get; }

    string TempUpdaterPackagesZipPath { get; }
}
