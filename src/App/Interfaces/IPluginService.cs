namespace App.Interfaces;

/// <summary>Плагины iiko партнёра.</summary>
public interface IPluginService
{
    void DeleteAllPlugins(string partner);
}
