/*
 * Checks that the config saves and loads back, that folder paths are normalised, and that the
 * device id stays stable, each on a fresh temporary base folder. Read-backs build a second
 * container over the same base folder, so they do not reuse the first container's objects.
 */
using App.Helpers;
using App.Interfaces;
using Autofac;
using Terminal.Sdk.Interfaces;
using Xunit;

namespace App.Tests;

public class SettingsTests
{
    [Fact]
    public void SavedConfigLoadsBackWithNormalizedPaths()
    {
        using var environment = new TestEnvironment();
        var pluginsFolder = Directory.CreateDirectory(Path.Combine(environment.BaseFolder, "Plugins")).FullName;
        var configurationService = environment.BuildContainer().Resolve<IConfigurationService>();

        // Как SaveConfig окна: загрузить, нормализовать введённые пути, сохранить.
        var config = configurationService.Load();
        config.OrganizationKey = "key";
        // Traced: the input is spaces, a quote, the folder with a trailing separator, a quote and
        // a space. Trim, then Trim('"'), leaves the folder plus separator. TrimEnd drops the
        // separator, and the result is longer than its root, so the bare folder path is stored.
        config.IikoPluginsFolderPath = UpdaterConfigPathHelper.NormalizeFolderPath($"  \"{pluginsFolder}{Path.DirectorySeparatorChar}\" ");
        // Whitespace only is empty after the trims, so null is stored.
        config.IikoCashServerFolderPath = UpdaterConfigPathHelper.NormalizeFolderPath("   ");
        configurationService.Save(config);

        // A second container reads the file the first one saved.
        var loaded = environment.BuildContainer().Resolve<IConfigurationService>().Load();
        Assert.Equal(pluginsFolder, loaded.IikoPluginsFolderPath);
        Assert.Null(loaded.IikoCashServerFolderPath);
        Assert.Equal("key", loaded.OrganizationKey);
    }

    [Fact]
    public void MissingConfigLoadsAsEmpty()
    {
        using var environment = new TestEnvironment();

        var config = environment.BuildContainer().Resolve<IConfigurationService>().Load();

        Assert.Null(config.IikoPluginsFolderPath);
        Assert.Null(config.OrganizationKey);
        Assert.Null(config.UpdateManifest);
        Assert.Null(config.UpdateServerUrl);
    }

    /// <summary>
    /// These cases use '/' paths. With "//", TrimEnd leaves "", which is shorter than the root "/",
    /// so the root is returned. With a pair of quotes, trimming leaves "", which gives null.
    /// </summary>
    [Theory]
    [InlineData("/", "/")]
    [InlineData("//", "/")]
    [InlineData("\"/opt/iiko//\"", "/opt/iiko")]
    [InlineData(null, null)]
    [InlineData("\"\"", null)]
    public void NormalizeFolderPathKeepsTheRootAndDropsEmptyInput(string? typed, string? expected)
    {
        Assert.Equal(expected, UpdaterConfigPathHelper.NormalizeFolderPath(typed));
    }

    [Fact]
    public void DeviceIdIsTheSameOnEveryStart()
    {
        using var environment = new TestEnvironment();

        // Two containers over one base folder stand for two program starts, and both must yield
        // the same non-empty Guid.
        var first = environment.BuildContainer().Resolve<IDeviceService>().TryGetDeviceGuid();
        var second = environment.BuildContainer().Resolve<IDeviceService>().TryGetDeviceGuid();

        Assert.NotEqual(Guid.Empty, first);
        Assert.Equal(first, second);
    }
}
