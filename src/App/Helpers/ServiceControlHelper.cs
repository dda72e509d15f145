/*
 * Wraps sc.exe for Windows service control. Run starts sc.exe with the given arguments, collects
 * its output and exit code, and can throw on a nonzero code; Exists and StopAndDelete are built on
 * Run.
 */
using System.Diagnostics;

namespace App.Helpers;

/// <summary>Windows-сервисы через sc.exe (create, start, stop, delete, query).</summary>
public static class ServiceControlHelper
{
    /// <summary>
    /// Any exit code other than zero from the query counts as the service being absent.
    /// </summary>
    public static bool Exists(string serviceName) => Run(false, "query", serviceName).ExitCode == 0;

    /// <summary>Останавливает и удаляет сервис, если он есть.</summary>
    public static void StopAndDelete(string serviceName)
    {
        if (!Exists(serviceName))
            return;

        // The stop result is ignored, so an already stopped service does not block deletion; only
        // a failed delete throws.
        Run(false, "stop", serviceName);
        Run(true, "delete", serviceName);
    }

    public static (int ExitCode, string Output) Run(bool throwOnError, params string[] arguments)
    {
        var startInfo = new ProcessStartInfo("sc.exe")
        {
            RedirectStandardOutput = true,
            RedirectStandardError = true,
            UseShellExecute = false,
            CreateNoWindow = true
        };
        foreach (var argument in arguments)
            startInfo.ArgumentList.Add(argument);

        using var process = Process.Start(startInfo)!;
        // Standard output and standard error are joined, so the exception message carries whatever
        // sc.exe reported on either stream.
        var output = process.StandardOutput.ReadToEnd() + process.StandardError.ReadToEnd();
        process.WaitForExit();
        if (throwOnError && process.ExitCode != 0)
            throw new InvalidOperationException($"sc.exe {string.Join(' ', arguments)}: {output.Trim()}");

        return (process.ExitCode, output);
    }
}
