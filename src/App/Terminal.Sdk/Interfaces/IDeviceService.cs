namespace Terminal.Sdk.Interfaces;

public interface IDeviceService
{
    /// <summary>Постоянный идентификатор этого устройства.</summary>
    Guid TryGetDeviceGuid();
}
