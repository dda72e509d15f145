namespace App.Helpers;

public static class UpdaterConfigPathHelper
{
    /// <summary>
    /// Приводит введённый пользователем путь к виду, который хранится в конфигурации:
    /// без пробелов и кавычек по краям и без завершающих разделителей (корень остаётся); пустой путь — null.
    /// </summary>
    public static string? NormalizeFolderPath(string? path)
    {
        var trimmed = path?.Trim().Trim('"').Trim();
        if (string.IsNullOrEmpty(trimmed))
            return null;

        var root = Path.GetPathRoot(trimmed) ?? string.Empty;
        var normalized = trimmed.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
        return normalized.Length < root.Length ? root : normalized;
    }
}
