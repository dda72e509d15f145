namespace App.Interfaces;

/// <summary>Папка, в которую ставятся Windows-сервисы партнёра.</summary>
public interface IWindowsServicePathService
{
    string WindowsServicesPath { get; }
}
