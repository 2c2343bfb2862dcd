/*
 * Binds a FeatureState to a boolean control: true when the bound state equals the converter
 * parameter, and any value converted back yields the parameter itself.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace CertificationTool.Classes
{
    [ValueConversion(typeof(FeatureState), typeof(bool))]
    public class FeatureStateToBoolConverter : IValueConverter
    {
        public object Convert(object value, Type t, object parameter, CultureInfo culture)
        {
            return value.Equals(parameter);
        }

        public object ConvertBack(object value, Type t, object parameter, CultureInfo culture)
        {
            return parameter;
        }
    }
}
