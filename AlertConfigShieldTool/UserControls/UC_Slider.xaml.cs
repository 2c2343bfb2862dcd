/*
 * A slider that draws a row of text labels under its track, in a grid named grdValues from its
 * template. Setting TicksList copies the list into Ticks and makes the first and last entries the
 * Minimum and Maximum. If no fixed ticks exist yet, those two ends become fixed ticks.
 * RulerRebuild runs on load, on resize and on value change, and only when ShowRuler is true. It
 * labels the fixed ticks and the tick equal to the current Value, which is shown highlighted,
 * using the TicksText entry or the number itself.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace AlertConfig.UserControls
{
    /// <summary>
    /// Interaction logic for UC_Slider.xaml
    /// </summary>
    public partial class UC_Slider : Slider
    {
        /// <summary>
        /// Ticks that always get a label. The list is filled from the ends of TicksList or replaced
        /// by the FixedTicks list.
        /// </summary>
        private List<double> _fixedTicks = new List<double>();
        /// <summary>
        /// Stays null until Loaded finds it in the template, and while it is null RulerRebuild
        /// draws nothing.
        /// </summary>
        private Grid grdValues;

        public UC_Slider()
        {
            InitializeComponent();
            // The property's default is null, so an empty dictionary is set here so the label
            // lookup in GetTextBox works even when nothing is bound.
            TicksText = new Dictionary<double, string>();

            this.Loaded += UC_Slider_Loaded;
            this.ValueChanged += UC_Slider_ValueChanged;
            this.SizeChanged += UC_Slider_SizeChanged;
        }

        private void UC_Slider_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            RulerRebuild();
        }

        private void UC_Slider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            RulerRebuild();
        }

        private void UC_Slider_Loaded(object sender, RoutedEventArgs e)
        {
            grdValues = (Grid)this.Template.FindName("grdValues", this);
            if (grdValues == null) return;

            // Bindings inside the grid then resolve against this slider.
            grdValues.DataContext = this;
            RulerRebuild();
        }

        public void RulerRebuild()
        {
            if (!ShowRuler) return;
            // Before layout or before the template grid is found there is nothing to place, so the
            // rebuild stops here.
            if (double.IsNaN(this.ActualWidth) || this.ActualWidth <= 0 || grdValues == null) return;
            double width = this.ActualWidth - 20;
            grdValues.Children.Clear();

            // With a single tick, Last minus First would be zero, so that tick is placed directly
            // at the far right offset instead of through the division.
            if (Ticks.Count == 1)
            {
                grdValues.Children.Add(GetTextBox(Ticks[0], width));
            }
            else
            {
                double left = 0;
                for (int i = 0; i < Ticks.Count; i++)
                {
                    // Offsets build up in proportion to the spacing between ticks. Example: ticks
                    // 3,4,5,6,7 with ActualWidth 220 give width 200 and offsets 0, 50, 100, 150,
                    // 200. With Value 6 only 3, 6 and 7 get labels.
                    if (i > 0) left += (Ticks[i] - Ticks[i - 1]) * width / (Ticks.Last() - Ticks.First());
                    double val = Ticks[i];

                    // The comparison with Value is exact, so a value that lies between ticks
                    // highlights no label.
                    if (_fixedTicks.Contains(val) || val == this.Value) grdValues.Children.Add(GetTextBox(val, left));
                }
            }
        }

        private TextBlock GetTextBox(double val, double left)
        {
            TextBlock txt = new TextBlock();

            // The label of the current value is 12 pt, bold and coloured, and all other labels are
            // 11 pt and grey.
            if (val == this.Value)
            {
                txt.FontSize = 12;
                txt.FontWeight = FontWeights.Bold;
                txt.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#00bac8"));
            }
            else
            {
                txt.FontSize = 11;
                txt.FontWeight = FontWeights.Normal;
                txt.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#aaaaaa"));
            }

            // Each label is 20 wide with its left edge at the given offset, so the last tick's
            // label, at ActualWidth minus 20, ends at the control's right edge.
            txt.Width = 20;
            txt.TextAlignment = TextAlignment.Center;
            txt.HorizontalAlignment = HorizontalAlignment.Left;
            txt.Margin = new Thickness(left, 0, 0, 0);
            // Labels are found by exact key match on the tick value; without a match the number's
            // default text is shown.
            txt.Text = TicksText.ContainsKey(val) ? TicksText[val] : val.ToString();
            return txt;
        }

        public static readonly DependencyProperty TicksTextProperty = DependencyProperty.Register("TicksText", typeof(Dictionary<double, string>), typeof(UC_Slider),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public Dictionary<double, string> TicksText
        {
            get { return (Dictionary<double, string>)GetValue(TicksTextProperty); }
            set { SetValue(TicksTextProperty, value); }
        }

        public static readonly DependencyProperty ShowRulerProperty = DependencyProperty.Register("ShowRuler", typeof(bool), typeof(UC_Slider),
            new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public bool ShowRuler
        {
            get { return (bool)GetValue(ShowRulerProperty); }
            set { SetValue(ShowRulerProperty, value); }
        }

        public static readonly DependencyProperty TicksListProperty = DependencyProperty.Register("TicksList", typeof(List<double>), typeof(UC_Slider),
            new FrameworkPropertyMetadata(new List<double>(), FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, new PropertyChangedCallback(TicksChanged)));

        /// <summary>
        /// Runs only when a new list reference is assigned. Changes inside the same list do not
        /// trigger it. An empty list clears Ticks but leaves Minimum and Maximum as they were.
        /// </summary>
        private static void TicksChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            UC_Slider owner = (UC_Slider)d;

            if (e.NewValue is List<double> ticks)
            {
                owner.Ticks = new DoubleCollection(ticks);
                if(ticks.Count > 0)
                {
                    // The first entry becomes Minimum and the last becomes Maximum, so the list is
                    // expected in ascending order.
                    owner.Minimum = ticks.First();
                    owner.Maximum = ticks.Last();
                    // The ends are taken only while no fixed ticks exist. A later TicksList keeps
                    // the earlier fixed ticks, and FixedTicks set beforehand stops the ends from
                    // being added.
                    if (owner._fixedTicks.Count == 0)
                    {
                        owner._fixedTicks.Add(ticks.First());
                        owner._fixedTicks.Add(ticks.Last());
                    }
                }
            }
        }

        public List<double> TicksList
        {
            get { return GetValue(TicksListProperty) as List<double>; }
            set { SetValue(TicksListProperty, value); }
        }

        public static readonly DependencyProperty FixedTicksProperty = DependencyProperty.Register("FixedTicks", typeof(List<double>), typeof(UC_Slider),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, new PropertyChangedCallback(FixedTicksChanged)));

        /// <summary>
        /// The bound list is used as it is rather than copied, a null value leaves the earlier
        /// fixed ticks in place, and the labels are not rebuilt here.
        /// </summary>
        private static void FixedTicksChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            UC_Slider owner = (UC_Slider)d;

            if (e.NewValue is List<double> ticks)
            {
                owner._fixedTicks = ticks;
            }
        }

        public List<double> FixedTicks
        {
            get { return GetValue(FixedTicksProperty) as List<double>; }
            set { SetValue(FixedTicksProperty, value); }
        }
    }
}
