/*
 * One-way converter that turns a list count into an enabled flag.
 */
using System;
using System.Windows.Data;

namespace VehicleDB.Views
{
    [ValueConversion(typeof(int), typeof(bool))]
    public class ListCountToEnabledConverter : System.Windows.Data.IValueConverter
    {
        public object Convert(object value, Type t, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is null) return false;
            // A count of 0 or 1 gives false and 2 or more gives true; null also gives false.
            return (int)value > 1 ? true : false; 
        }

        public object ConvertBack(object value, Type t, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
