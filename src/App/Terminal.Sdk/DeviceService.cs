/*
 * Keeps a stable device GUID in device.id. It reads the GUID back when the file parses; otherwise
 * it generates a new one and writes it to the file.
 */
using Terminal.Sdk.Interfaces;

namespace Terminal.Sdk;

/// <summary>Идентификатор устройства: создаётся при первом обращении и хранится в device.id базовой папки.</summary>
public class DeviceService : IDeviceService
{
    private readonly string _deviceIdPath;

    public DeviceService(string baseFolderPath)
    {
        _deviceIdPath = Path.Combine(baseFolderPath, "device.id");
    }

    public Guid TryGetDeviceGuid()
    {
        // A file whose text does not parse as a GUID is overwritten, which gives the device a new
        // identity.
        if (File.Exists(_deviceIdPath) && Guid.TryParse(File.ReadAllText(_deviceIdPath), out var deviceGuid))
            return deviceGuid;

        deviceGuid = Guid.NewGuid();
        Directory.CreateDirectory(Path.GetDirectoryName(_deviceIdPath)!);
        File.WriteAllText(_deviceIdPath, deviceGuid.ToString());
        return deviceGuid;
    }
}
