/*
 * Loads and saves the updater configuration as indented JSON in config.json under the updater
 * service folder. A missing file or a JSON null gives default settings, so Load returns an object
 * in both cases. Save creates the folder first.
 */
using System.Text.Json;
using App.Interfaces;
using App.Models.Config;

namespace App.Services;

/// <summary>Конфигурация в config.json папки сервиса обновлятора.</summary>
public class ConfigurationService : IConfigurationService
{
    private static readonly JsonSerializerOptions JsonOptions = new() { WriteIndented = true };

    private readonly string _configPath;

    public ConfigurationService(IUpdaterPathService updaterPathService)
    {
        _configPath = Path.Combine(updaterPathService.ServiceFolderPath, "config.json");
    }

    public UpdaterConfig Load()
    {
        if (!File.Exists(_configPath))
            return new UpdaterConfig();

        // The file is reread on every call, so edits take effect without a restart; malformed JSON
        // throws JsonException.
        return JsonSerializer.Deserialize<UpdaterConfig>(File.ReadAllText(_configPath), JsonOptions) ?? new UpdaterConfig();
    }

    public void Save(UpdaterConfig config)
    {
        Directory.CreateDirectory(Path.GetDirectoryName(_configPath)!);
        File.WriteAllText(_configPath, JsonSerializer.Serialize(config, JsonOptions));
    }
}
