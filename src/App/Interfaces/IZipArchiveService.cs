/*
 * Declares unpacking the zip archive at one path into a target folder.
 */
namespace App.Interfaces;

public interface IZipArchiveService
{
    void Unzip(string zipPath, string folderPath);
}
