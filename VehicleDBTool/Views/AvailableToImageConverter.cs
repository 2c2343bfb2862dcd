/*
 * One-way converter that turns a bool into the packaged "available" or "not available" icon.
 */
using System;
using System.Windows.Data;
using System.Windows.Media.Imaging;

namespace VehicleDB.Views
{
    [ValueConversion(typeof(bool), typeof(BitmapImage))]
    public class AvailableToImageConverter : System.Windows.Data.IValueConverter
    {
        public object Convert(object value, Type t, object parameter, System.Globalization.CultureInfo culture)
        {
            // With null the binding gets no image at all, rather than either icon.
            if (value is null) return null;
            return (bool)value ? 
                new BitmapImage(new Uri("pack://application:,,,/VehicleDBTool;component/Images/Available.png", UriKind.RelativeOrAbsolute)):
                new BitmapImage(new Uri("pack://application:,,,/VehicleDBTool;component/Images/Not-available.png", UriKind.RelativeOrAbsolute));
        }

        public object ConvertBack(object value, Type t, object parameter, System.Globalization.CultureInfo culture)
        {
            // Only one-way bindings can use this converter.
            throw new NotSupportedException();
        }
    }
}
