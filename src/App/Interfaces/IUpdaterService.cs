/*
 * Declares the updater lifecycle: preparing folders, removing the old updater and components
 * updater, downloading both, and registering the service.
 */
using Clients.UpdateSystem.Interfaces;

namespace App.Interfaces;

/// <summary>Установка, запуск и удаление обновлятора.</summary>
public interface IUpdaterService
{
    void CreateAllNeedFolders();

    void KillAndDeleteComponentUpdaterProcess();

    void KillAndDeleteUpdaterProcess();

    void LoadUpdaterPackagesZip(IComponentClient client);

    void LoadUpdaterExe(IComponentClient client);

    void InstallAndRunUpdater();
}
