using System.IO.Compression;
using App.Interfaces;

namespace App.Services;

/// <summary>
/// Extraction overwrites same-named files; files absent from the archive stay.
/// </summary>
public class ZipArchiveService : IZipArchiveService
{
    /// <summary>Распаковывает архив в папку, заменяя старые файлы.</summary>
    public void Unzip(string zipPath, string folderPath) =>
        ZipFile.ExtractToDirectory(zipPath, folderPath, overwriteFiles: true);
}
