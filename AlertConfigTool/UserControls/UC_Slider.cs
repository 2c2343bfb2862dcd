/*
 * A Slider whose ticks, Minimum and Maximum come from a bindable list. It can draw a ruler of
 * labels into the template's grdValues grid. The ruler shows labels for the first tick, the last
 * tick and the tick equal to the current value, each placed at a horizontal offset proportional to
 * its value. It is rebuilt when the slider loads, resizes or changes value. TicksText can supply
 * display text for chosen tick values.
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
        #region members
        public static readonly DependencyProperty TicksTextProperty = DependencyProperty.Register(
          "TicksText",
          typeof(Dictionary<double, string>),
          typeof(UC_Slider), 
          new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public static readonly DependencyProperty ShowRulerProperty = DependencyProperty.Register(
          "ShowRuler",
          typeof(bool),
          typeof(UC_Slider), 
          new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        /// <summary>
        /// Setting a new list runs TicksChanged, which copies it into Ticks and sets the slider's
        /// bounds.
        /// </summary>
        public static readonly DependencyProperty TicksListProperty = DependencyProperty.Register(
         "TicksList",
         typeof(List<double>),
         typeof(UC_Slider), 
         new FrameworkPropertyMetadata(new List<double>(), FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, new PropertyChangedCallback(TicksChanged)));

        private Grid _grdValues = null;

        /// <summary>
        /// The grid is looked up in the applied template and cached once it is found. Until the
        /// template is applied it stays null, and the ruler is skipped.
        /// </summary>
        private Grid GrdValues
        {
            get
            {
                if (this._grdValues == null)
                {
                    this._grdValues = this.Template.FindName("grdValues", this) as Grid;
                }

                return this._grdValues;
            }
        }
        #endregion

        #region implementation
        public UC_Slider()
        {
            this.InitializeComponent();
            // Gives each slider its own empty dictionary, because the registered default is null
            // and GetTextBox looks labels up in it.
            this.TicksText = new Dictionary<double, string>();
            this.Loaded += UC_Slider_Loaded;
            this.ValueChanged += UC_Slider_ValueChanged;
            this.SizeChanged += UC_Slider_SizeChanged;
        }

        private void UC_Slider_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            this.RulerRebuild();
        }

        private void UC_Slider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            this.RulerRebuild();
        }

        private void UC_Slider_Loaded(object sender, RoutedEventArgs e)
        {
            if (this.GrdValues == null)
                return;

            this.GrdValues.DataContext = this;
            this.RulerRebuild();
        }

        /// <summary>
        /// Rebuild the control to fit new size
        /// </summary>
        public void RulerRebuild()
        {
            if (!this.ShowRuler)
                return;

            if (double.IsNaN(this.ActualWidth) || this.ActualWidth <= 0 || this.GrdValues == null)
                return;

            var marginWidth = this.ActualWidth - 20; //20 pixel margin for superlial fix... i do not know why the render was off, but it fix it
            this.GrdValues.Children.Clear();

            // A lone tick has no span to divide by, so its label is placed at the full usable
            // width.
            if (this.Ticks.Count == 1)
            {
                this.GrdValues.Children.Add(GetTextBox(this.Ticks[0], marginWidth));
                return;
            }

            // pixcel adds up the gaps, so each tick sits at (tick − first) × marginWidth / (last −
            // first). Example: ticks 0,5,10 with ActualWidth 220 give marginWidth 200 and offsets
            // 0, 100 and 200.
            double pixcel = 0, prevPix = 0;
            for (int i = 0; i < this.Ticks.Count; i++)
            {
                if (i > 0)
                {
                    prevPix = (this.Ticks[i] - this.Ticks[i - 1]) * marginWidth / (this.Ticks.Last() - this.Ticks.First());
                    pixcel += prevPix;
                }

                double maxTemp = this.Ticks[i];
                if ((i == 0 || i == this.Ticks.Count - 1 || maxTemp == this.Value))
                {
                    this.GrdValues.Children.Add(this.GetTextBox(maxTemp, pixcel));
                }
            }
        }

        /// <summary>
        /// Create the TextBlock to use in the ruler 
        /// </summary>
        /// <param name="val"></param>
        /// <param name="left"></param>
        /// <returns></returns>
        private TextBlock GetTextBox(double val, double left)
        {
            TextBlock t = new TextBlock();
            // The label for the current value is drawn larger, bold and coloured, and the other
            // labels are drawn smaller and muted.
            if (val == this.Value)
            {
                t.FontSize = 12;
                t.FontWeight = System.Windows.FontWeights.Bold;
                t.Foreground = new SolidColorBrush((System.Windows.Media.Color)ColorConverter.ConvertFromString("#00bac8"));
            }
            else
            {
                t.FontSize = 11;
                t.FontWeight = System.Windows.FontWeights.Normal;
                t.Foreground = new SolidColorBrush((System.Windows.Media.Color)ColorConverter.ConvertFromString("#aaaaaa"));
            }

            t.TextAlignment = System.Windows.TextAlignment.Center;
            t.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
            t.Margin = new Thickness(left, 0, 0, 0);
            t.Text = this.TicksText.ContainsKey(val) ? this.TicksText[val] : val.ToString();

            return t;
        }

        public Dictionary<double, string> TicksText
        {
            get
            {
                return (Dictionary<double, string>)this.GetValue(TicksTextProperty);
            }
            set
            {
                this.SetValue(TicksTextProperty, value);
            }
        }

        public bool ShowRuler
        {
            get
            {
                return (bool)this.GetValue(ShowRulerProperty);
            }
            set
            {
                this.SetValue(ShowRulerProperty, value);
            }
        }

        /// <summary>
        /// Minimum and Maximum are taken from the first and last entries, so the list is expected
        /// in ascending order. An empty list clears the ticks but leaves the bounds as they were.
        /// </summary>
        private static void TicksChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var s = (UC_Slider)d;
            var list = e.NewValue as List<double>;
            if (list != null)
            {
                s.Ticks = new DoubleCollection(list);
                if (list.Count > 0)
                {
                    s.Minimum = list.First();
                    s.Maximum = list.Last();
                }
            }
        }

        public List<double> TicksList
        {
            get
            {
                return this.GetValue(TicksListProperty) as List<double>;
            }
            set
            {
                this.SetValue(TicksListProperty, value);
            }
        }
        #endregion
    }
}
