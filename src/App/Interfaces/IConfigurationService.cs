using App.Models.Config;

namespace App.Interfaces;

/// <summary>Чтение и запись конфигурации обновлятора.</summary>
public interface IConfigurationService
{
    UpdaterConfig Load();

    void Save(UpdaterConfig config);
}
