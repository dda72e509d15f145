/*
 * Picks the UI language once at startup, applies it to the thread defaults and to the generated
 * resource class, and offers key-based lookup and formatting against that same culture.
 */
namespace SetUp.Localization;

using System;
using System.Globalization;
using System.Threading;

/// <summary>
/// Выбор языка UI. Строки берутся из Resources.Designer.cs.
/// </summary>
internal static class UiLocalization
{
  /// <summary>
  /// A blank value or a %...% token counts as unset, and any other value overrides the OS language.
  /// </summary>
  private const string UiLanguage = "";

  private static readonly string[] SupportedLanguages =
  {
    "ru",
    "en",
    "be",
    "pl",
  };

  public static void Initialize()
  {
    ApplyCulture(ResolveCulture());
  }

  public static string GetString(string key)
  {
    return Properties.Resources.ResourceManager.GetString(key, Properties.Resources.Culture);
  }

  public static string Format(string key, params object[] args)
  {
    return string.Format(GetString(key), args);
  }

  private static CultureInfo ResolveCulture()
  {
    var configured = UiLanguage.Trim();
    if (!string.IsNullOrEmpty(configured) && !IsBuildPlaceholder(configured))
    {
      return ToSupportedCulture(configured);
    }

    return ToSupportedCulture(CultureInfo.CurrentUICulture.TwoLetterISOLanguageName);
  }

  private static bool IsBuildPlaceholder(string value)
  {
    return value.StartsWith("%", StringComparison.Ordinal) && value.EndsWith("%", StringComparison.Ordinal);
  }

  /// <summary>
  /// Lower-cases the code and accepts it only if it is listed: for example, OS "de" falls back to
  /// "en", while "PL" becomes "pl".
  /// </summary>
  private static CultureInfo ToSupportedCulture(string languageCode)
  {
    var normalized = languageCode.ToLowerInvariant();
    foreach (var supported in SupportedLanguages)
    {
      if (supported == normalized)
      {
        return CultureInfo.GetCultureInfo(normalized);
      }
    }

    return CultureInfo.GetCultureInfo("en");
  }

  /// <summary>
  /// Sets the default for threads created later, the current thread, and Resources.Culture, which
  /// the generated getters pass to ResourceManager whatever the reading thread's culture is.
  /// </summary>
  private static void ApplyCulture(CultureInfo culture)
  {
    CultureInfo.DefaultThreadCurrentUICulture = culture;
    Thread.CurrentThread.CurrentUICulture = culture;
    Properties.Resources.Culture = culture;
  }
}
