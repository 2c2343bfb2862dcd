// Stand-in for CircularGaugeControl of the CircularGauge library (not served by the registry): only the members the
// project sets (CurrentValue, MinValue, MaxValue); a dial whose pointer turns over a 270 degree scale from MinValue to
// MaxValue, with the current value written below the hub.
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace CircularGauge
{
    public class CircularGaugeControl : Control
    {
        public static readonly DependencyProperty CurrentValueProperty = Register(nameof(CurrentValue), 0.0);
        public static readonly DependencyProperty MinValueProperty = Register(nameof(MinValue), 0.0);
        public static readonly DependencyProperty MaxValueProperty = Register(nameof(MaxValue), 100.0);

        private static DependencyProperty Register(string name, double value)
        {
            return DependencyProperty.Register(name, typeof(double), typeof(CircularGaugeControl), new FrameworkPropertyMetadata(value, FrameworkPropertyMetadataOptions.AffectsRender));
        }

        public double CurrentValue { get { return (double)GetValue(CurrentValueProperty); } set { SetValue(CurrentValueProperty, value); } }
        public double MinValue { get { return (double)GetValue(MinValueProperty); } set { SetValue(MinValueProperty, value); } }
        public double MaxValue { get { return (double)GetValue(MaxValueProperty); } set { SetValue(MaxValueProperty, value); } }

        protected override void OnRender(DrawingContext dc)
        {
            double radius = Math.Min(ActualWidth, ActualHeight) / 2 - 2;
            if (radius <= 0)
                return;
            var center = new Point(ActualWidth / 2, ActualHeight / 2);
            var pen = new Pen(Brushes.Black, 1);
            dc.DrawEllipse(Brushes.White, pen, center, radius, radius);

            // The scale runs clockwise from 225 degrees (MinValue, lower left) to -45 degrees (MaxValue, lower right).
            for (int i = 0; i <= 10; i++)
                dc.DrawLine(pen, PointAt(center, radius * 0.85, 225 - 27 * i), PointAt(center, radius, 225 - 27 * i));
            double span = MaxValue - MinValue;
            double part = span == 0 ? 0 : Math.Max(0, Math.Min(1, (CurrentValue - MinValue) / span));
            dc.DrawLine(new Pen(Brushes.Red, 2), center, PointAt(center, radius * 0.8, 225 - 270 * part));
            dc.DrawEllipse(Brushes.Black, null, center, 3, 3);

            var text = new FormattedText(CurrentValue.ToString("0.##", CultureInfo.CurrentCulture), CultureInfo.CurrentCulture, FlowDirection.LeftToRight,
                new Typeface("Segoe UI"), 12, Brushes.Black, VisualTreeHelper.GetDpi(this).PixelsPerDip);
            dc.DrawText(text, new Point(center.X - text.Width / 2, center.Y + radius / 3));
        }

        private static Point PointAt(Point center, double length, double degrees)
        {
            double rad = degrees * Math.PI / 180;
            return new Point(center.X + length * Math.Cos(rad), center.Y - length * Math.Sin(rad));
        }
    }
}
