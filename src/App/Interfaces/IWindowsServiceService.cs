/*
 * Removes the Windows services the manifest names for a partner, along with their folders.
 */
namespace App.Interfaces;

/// <summary>Windows-сервисы партнёра.</summary>
public interface IWindowsServiceService
{
    void DeleteAllWindowsServices(string partner);
}
