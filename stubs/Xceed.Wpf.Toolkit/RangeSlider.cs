// Stand-in for RangeSlider of the Xceed.Wpf.Toolkit package (not served by the registry): only the members the project
// uses, Minimum, Maximum, LowerValue and HigherValue (coerced so that Minimum <= LowerValue <= HigherValue <= Maximum)
// and the LowerValueChanged/HigherValueChanged events; it has no look of its own, the project's control gives it a template.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.xceed.com/wpf/xaml/toolkit", "Xceed.Wpf.Toolkit")]

namespace Xceed.Wpf.Toolkit
{
    public class RangeSlider : Control
    {
        public static readonly DependencyProperty MinimumProperty = DependencyProperty.Register(nameof(Minimum), typeof(double), typeof(RangeSlider),
            new FrameworkPropertyMetadata(0.0, (d, e) => ((RangeSlider)d).CoerceValues()));

        public static readonly DependencyProperty MaximumProperty = DependencyProperty.Register(nameof(Maximum), typeof(double), typeof(RangeSlider),
            new FrameworkPropertyMetadata(100.0, (d, e) => ((RangeSlider)d).CoerceValues(), (d, v) => System.Math.Max((double)v, ((RangeSlider)d).Minimum)));

        public static readonly DependencyProperty LowerValueProperty = DependencyProperty.Register(nameof(LowerValue), typeof(double), typeof(RangeSlider),
            new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnLowerValueChanged, CoerceLowerValue));

        public static readonly DependencyProperty HigherValueProperty = DependencyProperty.Register(nameof(HigherValue), typeof(double), typeof(RangeSlider),
            new FrameworkPropertyMetadata(100.0, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnHigherValueChanged, CoerceHigherValue));

        public static readonly RoutedEvent LowerValueChangedEvent = EventManager.RegisterRoutedEvent(nameof(LowerValueChanged), RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(RangeSlider));

        public static readonly RoutedEvent HigherValueChangedEvent = EventManager.RegisterRoutedEvent(nameof(HigherValueChanged), RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(RangeSlider));

        public double Minimum
        {
            get { return (double)GetValue(MinimumProperty); }
            set { SetValue(MinimumProperty, value); }
        }

        public double Maximum
        {
            get { return (double)GetValue(MaximumProperty); }
            set { SetValue(MaximumProperty, value); }
        }

        public double LowerValue
        {
            get { return (double)GetValue(LowerValueProperty); }
            set { SetValue(LowerValueProperty, value); }
        }

        public double HigherValue
        {
            get { return (double)GetValue(HigherValueProperty); }
            set { SetValue(HigherValueProperty, value); }
        }

        public event RoutedEventHandler LowerValueChanged
        {
            add { AddHandler(LowerValueChangedEvent, value); }
            remove { RemoveHandler(LowerValueChangedEvent, value); }
        }

        public event RoutedEventHandler HigherValueChanged
        {
            add { AddHandler(HigherValueChangedEvent, value); }
            remove { RemoveHandler(HigherValueChangedEvent, value); }
        }

        /// <summary>
        /// Coercion keeps the value asked for: once the range or the other value allows it, it comes back.
        /// </summary>
        private void CoerceValues()
        {
            CoerceValue(MaximumProperty);
            CoerceValue(LowerValueProperty);
            CoerceValue(HigherValueProperty);
        }

        private static object CoerceLowerValue(DependencyObject d, object value)
        {
            RangeSlider slider = (RangeSlider)d;
            return System.Math.Max(slider.Minimum, System.Math.Min((double)value, System.Math.Min(slider.HigherValue, slider.Maximum)));
        }

        private static object CoerceHigherValue(DependencyObject d, object value)
        {
            RangeSlider slider = (RangeSlider)d;
            return System.Math.Min(slider.Maximum, System.Math.Max((double)value, System.Math.Max(slider.LowerValue, slider.Minimum)));
        }

        private static void OnLowerValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            RangeSlider slider = (RangeSlider)d;
            slider.CoerceValue(HigherValueProperty);
            slider.RaiseEvent(new RoutedEventArgs(LowerValueChangedEvent, slider));
        }

        private static void OnHigherValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            RangeSlider slider = (RangeSlider)d;
            slider.CoerceValue(LowerValueProperty);
            slider.RaiseEvent(new RoutedEventArgs(HigherValueChangedEvent, slider));
        }
    }
}
