/*
 * Converts Visibility to a bool for ReactiveUI bindings, true only for Visible.
 */
using System;
using System.Windows;
using ReactiveUI;

namespace SetUp.Wpf.Converters
{
    /// <summary>Visibility → bool (Visible — true).</summary>
    public class VisibilityToBoolConverter : IBindingTypeConverter
    {
        public int GetAffinityForObjects(Type fromType, Type toType) =>
            fromType == typeof(Visibility) && toType == typeof(bool) ? 100 : 0;

        public bool TryConvert(object? from, Type toType, object? conversionHint, out object? result)
        {
            // Hidden, Collapsed and any non-Visibility value give false, so Hidden comes back as
            // Collapsed after a round trip.
            result = from is Visibility.Visible;
            return true;
        }
    }
}
