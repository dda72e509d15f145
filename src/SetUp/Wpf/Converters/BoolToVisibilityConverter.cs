/*
 * Converts a bool to Visibility for ReactiveUI bindings, with optional inversion. A value that is
 * not a bool always counts as hidden.
 */
using System;
using System.Windows;
using ReactiveUI;

namespace SetUp.Wpf.Converters
{
    /// <summary>bool → Visibility (true — Visible); с invert = true наоборот.</summary>
    public class BoolToVisibilityConverter : IBindingTypeConverter
    {
        private readonly bool _invert;

        public BoolToVisibilityConverter(bool invert = false)
        {
            _invert = invert;
        }

        /// <summary>
        /// Affinity 100 claims only the bool-to-Visibility pair; 0 declines every other pair.
        /// </summary>
        public int GetAffinityForObjects(Type fromType, Type toType) =>
            fromType == typeof(bool) && toType == typeof(Visibility) ? 100 : 0;

        public bool TryConvert(object? from, Type toType, object? conversionHint, out object? result)
        {
            // Comparing with _invert flips the result: true with invert gives Collapsed, false
            // with invert gives Visible, and a non-bool gives Collapsed.
            result = from is bool value && value != _invert ? Visibility.Visible : Visibility.Collapsed;
            return true;
        }
    }
}
