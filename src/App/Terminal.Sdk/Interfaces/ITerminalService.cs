namespace Terminal.Sdk.Interfaces;

public interface ITerminalService
{
    /// <summary>Регистрирует устройство на сервере терминалов; при неудаче бросает исключение.</summary>
    void Connect(string? serverUrl, Guid deviceId, string? organizationKey);
}
