/*
 * Converts a string to Visibility for ReactiveUI bindings, hiding null or empty text.
 */
using System;
using System.Windows;
using ReactiveUI;

namespace SetUp.Wpf.Converters
{
    /// <summary>string → Visibility: пустая строка или null — Collapsed, иначе Visible.</summary>
    public class NullStringToVisibilityConverter : IBindingTypeConverter
    {
        public int GetAffinityForObjects(Type fromType, Type toType) =>
            fromType == typeof(string) && toType == typeof(Visibility) ? 100 : 0;

        public bool TryConvert(object? from, Type toType, object? conversionHint, out object? result)
        {
            // A non-string value is treated as null and collapses; a whitespace-only string counts
            // as text and stays visible.
            result = string.IsNullOrEmpty(from as string) ? Visibility.Collapsed : Visibility.Visible;
            return true;
        }
    }
}
