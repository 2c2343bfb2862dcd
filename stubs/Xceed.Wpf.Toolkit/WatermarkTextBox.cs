// Stand-in for WatermarkTextBox of the Xceed.Wpf.Toolkit package (not served by the registry): only Watermark, the
// member the project uses; a TextBox that shows its Watermark, greyed, while it is empty and has no keyboard focus.
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace Xceed.Wpf.Toolkit
{
    public class WatermarkTextBox : TextBox
    {
        public static readonly DependencyProperty WatermarkProperty =
            DependencyProperty.Register(nameof(Watermark), typeof(object), typeof(WatermarkTextBox), new PropertyMetadata(null, (d, e) => ((WatermarkTextBox)d).UpdateWatermark()));

        private WatermarkAdorner _adorner;

        public WatermarkTextBox()
        {
            Loaded += (s, e) => UpdateWatermark();
            TextChanged += (s, e) => UpdateWatermark();
            IsKeyboardFocusedChanged += (s, e) => UpdateWatermark();
        }

        public object Watermark
        {
            get { return GetValue(WatermarkProperty); }
            set { SetValue(WatermarkProperty, value); }
        }

        private void UpdateWatermark()
        {
            AdornerLayer layer = AdornerLayer.GetAdornerLayer(this);
            if (layer == null)
                return;

            if (_adorner == null)
            {
                _adorner = new WatermarkAdorner(this);
                layer.Add(_adorner);
            }
            _adorner.Visibility = Watermark != null && string.IsNullOrEmpty(Text) && !IsKeyboardFocused ? Visibility.Visible : Visibility.Collapsed;
            _adorner.InvalidateVisual();
        }

        private class WatermarkAdorner : Adorner
        {
            public WatermarkAdorner(WatermarkTextBox textBox) : base(textBox)
            {
                IsHitTestVisible = false;
            }

            protected override void OnRender(DrawingContext drawingContext)
            {
                WatermarkTextBox textBox = (WatermarkTextBox)AdornedElement;
                // A Watermark that is not text is drawn here as its ToString text, unlike Xceed's
                // WatermarkTextBox, which presents the Watermark object as content through its
                // template.
                FormattedText text = new FormattedText(textBox.Watermark.ToString(), CultureInfo.CurrentUICulture, textBox.FlowDirection,
                    new Typeface(textBox.FontFamily, textBox.FontStyle, textBox.FontWeight, textBox.FontStretch), textBox.FontSize, Brushes.Gray, VisualTreeHelper.GetDpi(textBox).PixelsPerDip);
                drawingContext.DrawText(text, new Point(textBox.Padding.Left + textBox.BorderThickness.Left + 2, (textBox.ActualHeight - text.Height) / 2));
            }
        }
    }
}
