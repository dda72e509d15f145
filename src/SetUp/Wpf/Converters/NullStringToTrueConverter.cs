/*
 * Converts a string to true when it is null or empty, for ReactiveUI bindings.
 */
using System;
using ReactiveUI;

namespace SetUp.Wpf.Converters
{
    /// <summary>string → bool: пустая строка или null — true.</summary>
    public class NullStringToTrueConverter : IBindingTypeConverter
    {
        public int GetAffinityForObjects(Type fromType, Type toType) =>
            fromType == typeof(string) && toType == typeof(bool) ? 100 : 0;

        public bool TryConvert(object? from, Type toType, object? conversionHint, out object? result)
        {
            // Any non-string input, such as a number, is treated as null and gives true; a
            // whitespace-only string gives false.
            result = string.IsNullOrEmpty(from as string);
            return true;
        }
    }
}
