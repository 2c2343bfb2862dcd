/*
 * Extends the Xceed RangeSlider with optional nullable bounds for each thumb, a tick list that
 * also sets Minimum and Maximum, and a text ruler of labels under the track. ValueChangedCB clamps
 * HigherValue and LowerValue into their bounds on every change. On Loaded the template parts are
 * looked up, the ticks are applied and the ruler is built. RulerRebuild runs again on size and
 * value changes, adding labels for the first, last and selected ticks. Each label positions itself
 * once in Txt_SizeChanged, after its width is measured. EnabledToOpacityConverter maps a bool to
 * full or half opacity.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using Xceed.Wpf.Toolkit;


namespace AlertConfig.UserControls
{
    /// <summary>
    /// Convert maps true to 1.0 and false to 0.5. ConvertBack returns true only for exactly 1, so
    /// 0.5 or 0.8 both give false.
    /// </summary>
    [ValueConversion(typeof(bool), typeof(double))]
    public class EnabledToOpacityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return (bool) value ? 1.0 : 0.5; 
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var result = (double)value;
            return (result == 1 ? true : false);
        }
    }

    /// <summary>
    /// Interaction logic for UC_RangeSlider.xaml
    /// </summary>
    public partial class UC_RangeSlider : RangeSlider
    {
        /// <summary>
        /// The ruler panel from the template. It stays null until Loaded, and RulerRebuild does
        /// nothing while it is null.
        /// </summary>
        private Grid grdValues;

        // Template parts
        Slider PART_LowerSlider;
        /// <summary>
        /// Both thumb sliders are found on Loaded. SetTicks does nothing until both are found.
        /// </summary>
        Slider PART_HigherSlider;


        /// <summary>
        /// A null bound means no limit on that side. These four bounds are enforced only in
        /// ValueChangedCB.
        /// </summary>
        public static readonly DependencyProperty HigherValueMaxProperty = DependencyProperty.Register("HigherValueMax", typeof(double?), typeof(UC_RangeSlider),
        new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public static readonly DependencyProperty HigherValueMinProperty = DependencyProperty.Register("HigherValueMin", typeof(double?), typeof(UC_RangeSlider),
        new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public static readonly DependencyProperty LowerValueMaxProperty = DependencyProperty.Register("LowerValueMax", typeof(double?), typeof(UC_RangeSlider),
        new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public static readonly DependencyProperty LowerValueMinProperty = DependencyProperty.Register("LowerValueMin", typeof(double?), typeof(UC_RangeSlider),
       new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        /// <summary>
        /// TicksList sets the slider tick marks, the Minimum/Maximum range and the ruler label
        /// positions.
        /// </summary>
        public static readonly DependencyProperty TicksListProperty = DependencyProperty.Register("TicksList", typeof(List<double>), typeof(UC_RangeSlider),
        new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, new PropertyChangedCallback(TicksListChanged)));

        /// <summary>
        /// Maps a tick value to its label text. A tick with no entry shows its number.
        /// </summary>
        public static readonly DependencyProperty TicksTextProperty = DependencyProperty.Register("TicksText", typeof(Dictionary<double,string>), typeof(UC_RangeSlider),
        new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        /// <summary>
        /// Defaults to false, and RulerRebuild returns at once unless it is true.
        /// </summary>
        public static readonly DependencyProperty ShowRulerProperty = DependencyProperty.Register("ShowRuler", typeof(bool), typeof(UC_RangeSlider),
        new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        static UC_RangeSlider()
        {
            // Overriding the inherited metadata sends every HigherValue and LowerValue change
            // through ValueChangedCB and sets the default to 0.0.
            HigherValueProperty.OverrideMetadata(typeof(UC_RangeSlider), new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, new PropertyChangedCallback(UC_RangeSlider.ValueChangedCB)));
            LowerValueProperty.OverrideMetadata(typeof(UC_RangeSlider), new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, new PropertyChangedCallback(UC_RangeSlider.ValueChangedCB)));
        }

        public UC_RangeSlider()
        {
            InitializeComponent();
            // Starts as an empty dictionary so the ContainsKey lookup in RulerRebuild has a
            // dictionary when nothing is bound.
            TicksText = new Dictionary<double, string>();
            this.Loaded += UC_RangeSlider_Loaded;
            this.LowerValueChanged += UC_RangeSlider_ValueChanged;
            this.HigherValueChanged += UC_RangeSlider_ValueChanged;
            this.SizeChanged += UC_RangeSlider_SizeChanged;
        }
        
        private void UC_RangeSlider_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            RulerRebuild();
        }

        private void UC_RangeSlider_ValueChanged(object sender, RoutedEventArgs e)
        {
            RulerRebuild();
        }

        private void UC_RangeSlider_Loaded(object sender, RoutedEventArgs e)
        {
            // Template parts exist only once the template is applied, which is why they are looked
            // up here and not in the constructor.
            grdValues = Template.FindName("grdValues", this) as Grid;
            PART_LowerSlider = Template.FindName("PART_LowerSlider", this) as Slider;
            PART_HigherSlider = Template.FindName("PART_HigherSlider", this) as Slider;
            if (grdValues != null)
                grdValues.DataContext = this;
            // Applies the ticks now, because TicksListChanged ignores changes made before the
            // control is loaded.
            SetTicks(this, TicksList);
            RulerRebuild();
        }


        public double? HigherValueMax
        {
            get { return (double?)GetValue(HigherValueMaxProperty); }
            set { SetValue(HigherValueMaxProperty,(double?) value); }
        }
        public double? HigherValueMin
        {
            get { return (double?)GetValue(HigherValueMinProperty); }
            set { SetValue(HigherValueMinProperty, (double?)value); }
        }

        public double? LowerValueMax
        {
            get { return (double?)GetValue(LowerValueMaxProperty); }
            set { SetValue(LowerValueMaxProperty, (double?)value); }
        }
        public double? LowerValueMin
        {
            get { return (double?)GetValue(LowerValueMinProperty); }
            set { SetValue(LowerValueMinProperty, (double?)value); }
        }

        private static void ValueChangedCB(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            UC_RangeSlider slider = (UC_RangeSlider)d;
            // Example: with HigherValueMax 8 and no min, HigherValue 9 becomes Max(8, 8) = 8. If
            // HigherValueMin is 9, it becomes Max(8, 9) = 9, so a min above the max wins. Each
            // assignment re-enters this callback and repeats the checks on the clamped value.
            if (slider.HigherValueMax != null && slider.HigherValue > (double)slider.HigherValueMax)
                slider.HigherValue = Math.Max((double)slider.HigherValueMax, slider.HigherValueMin ?? (double)slider.HigherValueMax);
            if (slider.HigherValueMin != null && slider.HigherValue < (double)slider.HigherValueMin)
                slider.HigherValue = (double)slider.HigherValueMin;
            if (slider.LowerValueMax != null && slider.LowerValue > (double)slider.LowerValueMax)
                slider.LowerValue = Math.Max((double)slider.LowerValueMax, slider.LowerValueMin ?? (double)slider.LowerValueMax);
            if (slider.LowerValueMin != null && slider.LowerValue < (double)slider.LowerValueMin)
                slider.LowerValue = (double)slider.LowerValueMin;
        }

        private void RulerRebuild()
        {
            if (!(ShowRuler))
                return;
            // Skips when the control has no width yet, the template grid was not found, or no
            // ticks are set.
            if ((double.IsNaN(ActualWidth) || ActualWidth <= 0 || grdValues == null) || TicksList == null)
                return;
            // Leaves 40 units of the control's width outside the span the ticks are spread over.
            var Ruler_Width = this.ActualWidth - 40.0;
            grdValues.Children.Clear();
            double location = 0;
            // Rounding to 2 decimals lets a thumb value such as 3.0000001 match tick 3 in the
            // equality checks below.
            double lv = Math.Round(LowerValue, 2);
            double hv = Math.Round(HigherValue, 2);
            for (int i = 0; i < TicksList.Count; i++)
            {
                if (i > 0)
                    location += ((TicksList[i] - TicksList[i - 1]) * Ruler_Width / (TicksList.Last() - TicksList.First()));
                // Labels are created only for the first tick, the last tick, and ticks equal to
                // either rounded thumb value.
                if (i == 0 || i == TicksList.Count-1 || TicksList[i] == lv || TicksList[i] == hv)
                {        
                    TextBlock txt = new TextBlock();
                    // Ticks under a thumb are drawn larger and bold in the highlight colour. End
                    // ticks are drawn smaller and grey.
                    if (TicksList[i] == lv || TicksList[i] == hv)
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
                    txt.MinWidth = 20;
                    txt.TextAlignment = TextAlignment.Center;
                    txt.HorizontalAlignment = HorizontalAlignment.Left;
                    txt.Text = TicksText.ContainsKey(TicksList[i]) ? TicksText[TicksList[i]] : TicksList[i].ToString();
                    // The final position depends on the label's measured width, so the location
                    // and index are carried to Txt_SizeChanged in the Tag.
                    txt.Tag = new object[] { location, i };
                    txt.SizeChanged += Txt_SizeChanged;
                    grdValues.Children.Add(txt);
                }
            }
        }

        private void Txt_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            TextBlock senderTb = sender as TextBlock;
            object[] tag = (object[])senderTb.Tag;
            double top = Convert.ToDouble(tag[0]);
            int index = Convert.ToInt32(tag[1]);
            // Centres the label on its location, then shifts it 10 right. Example: location 80 and
            // width 20 give 80 - 10 + 10 = 80.
            double marginLeft = top - senderTb.ActualWidth / 2 + 10;
            // When both thumbs sit on this tick the label shifts a further 10. The last tick and
            // the higher thumb's tick shift 20, so 80 becomes 100.
            if (TicksList[index] == LowerValue && HigherValue == LowerValue)
                marginLeft += 10;
            else
                marginLeft += (index == TicksList.Count - 1 || TicksList[index] == HigherValue) ? 20 : 0;
            senderTb.Margin = new Thickness(marginLeft, 0, 0, 0);
            // Unsubscribing means each label is placed only once, from its first measured width.
            senderTb.SizeChanged -= Txt_SizeChanged;
            if (index == TicksList.Count - 1)
                grdValues.Margin = new Thickness(0, 5, -senderTb.ActualWidth, 0);
        }

        private static void TicksListChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            UC_RangeSlider slider = (UC_RangeSlider)d;
            // Changes before load are dropped here and picked up by the Loaded handler instead.
            if (!slider.IsLoaded)
                return;
            // A null or non-list new value is ignored, so the previous ticks and range stay.
            var vals = e.NewValue as List<double>;
            if (vals != null)
                slider.SetTicks(slider, vals);
        }

        private void SetTicks(UC_RangeSlider uc, List<double> values)
        {
            // Needs a list and both thumb sliders. Otherwise nothing changes.
            if (!(values != null && uc.PART_LowerSlider != null) || uc.PART_HigherSlider == null)
                return;
            uc.PART_LowerSlider.Ticks = new DoubleCollection(values);
            uc.PART_HigherSlider.Ticks = new DoubleCollection(values);
            // Minimum and Maximum come from the first and last entries, so the list is expected in
            // ascending order. An empty list clears the ticks but keeps the old range.
            if (values.Count > 0)
            {
                uc.Minimum = values.First();
                uc.Maximum = values.Last();
            }
        }

        public List<double> TicksList
        {
            get { return GetValue(TicksListProperty) as List<double>; }
            set { SetValue(TicksListProperty, value); }
        }

        public Dictionary<double, string> TicksText
        {
            get { return (Dictionary<double, string>)GetValue(TicksTextProperty); }
            set { SetValue(TicksTextProperty, value); }
        }

        public bool ShowRuler
        {
            get { return (bool)GetValue(ShowRulerProperty); }
            set { SetValue(ShowRulerProperty, value); }
        }

        private void MainBorder_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Handling the tunnelling PreviewMouseDown stops the press from reaching elements
            // below this point in the tree, and stops the bubbling MouseDown as well.
            e.Handled = true;
        }
    }
}
