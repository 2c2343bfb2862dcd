/*
 * Implements a two-state switch whose Toggled dependency property drives the visuals. False shows
 * the left color, the left dot position and LeftLabel; true shows the right ones. Clicks on the
 * back or dot flip Toggled through ChangeToggle and raise OptionToggle. Outside changes to Toggled
 * repaint through ToggledChanged without raising it. IsLocked blocks both paths, and the color
 * setters repaint the current state through SetToggleInChangeColor.
 */
using System;
using System.Windows;
using System.Windows.Media;

namespace Apps.UserControls
{
    /// <summary>
    /// Interaction logic for UC_ToggleSwitch.xaml
    /// </summary>
    public partial class UC_ToggleSwitch
    {

        /// <summary>
        /// Raised by ChangeToggle after a click flips the switch; setting Toggled from code or a
        /// binding does not raise it.
        /// </summary>
        public delegate void OptionToggleEvent(Object sender, EventArgs e);
        public event OptionToggleEvent OptionToggle;


        private string _leftContent;
        private string _rightContent;


        #region DependencyProperty – Toggled

        /// <summary>
        /// Defaults to true and binds two-way, so a click's new value flows back to the bound
        /// source; ToggledChanged runs only when the value actually changes.
        /// </summary>
        public static readonly DependencyProperty ToggledProperty =
            DependencyProperty.Register("Toggled",
                typeof(bool), typeof(UC_ToggleSwitch),
                new FrameworkPropertyMetadata(true,
                    FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                    ToggledChanged));

        /// <summary>
        /// Setting either color repaints at once if that side is current; otherwise the color is
        /// used on the next flip.
        /// </summary>
        public SolidColorBrush RightColor
        {
            get => _rightColor;
            set
            {
                _rightColor = value;
                SetToggleInChangeColor();
            }
        }

        public SolidColorBrush LeftColor
        {
            get => _leftColor;
            set
            {
                _leftColor = value;
                SetToggleInChangeColor();
            }
        }

        /// <summary>
        /// Reapplies fill and dot position for the current state but leaves label visibility
        /// untouched.
        /// </summary>
        private void SetToggleInChangeColor()
        {
            this.ToggleBack.Fill = this.Toggled == false ? _leftColor : _rightColor;
            this.ToggleDot.Fill = this.Toggled == false ? _leftColor : _rightColor;
            this.ToggleDot.Margin = this.Toggled == false ? _leftSide : _rightSide;

        }
        /// <summary>
        /// The dot gets a -95 left margin when false and a -95 right margin when true.
        /// </summary>
        private readonly Thickness _leftSide = new Thickness(-95, 0, 0, 0);
        private readonly Thickness _rightSide = new Thickness(0, 0, -95, 0);


        private SolidColorBrush _rightColor = new SolidColorBrush(Color.FromRgb(0, 171, 189));
        private SolidColorBrush _leftColor = new SolidColorBrush(Color.FromRgb(248, 231, 28));

        public string LeftContent
        {
            get => _leftContent;
            set
            {
                _leftContent = value;
                LeftLabel.Content = _leftContent;
            }
        }

        public string RightContent
        {
            get => _rightContent;
            set
            {
                _rightContent = value;
                RightLabel.Content = _rightContent;
            }
        }

        /// <summary>
        /// The getter reads only the right label's brush, while the setter applies one brush to
        /// both labels.
        /// </summary>
        public Brush ContentForeground
        {
            get => this.RightLabel.Foreground;
            set
            {
                this.RightLabel.Foreground = value;
                this.LeftLabel.Foreground = value;
            }
        }

        /// <summary>
        /// When true, clicks are ignored and ToggledChanged skips repainting, so Toggled can change
        /// while the visuals keep showing the old state.
        /// </summary>
        public bool IsLocked { get; set; } = false;

        private static void ToggledChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var UC = (UC_ToggleSwitch)d;
            var value = (bool)e.NewValue;
            if (UC.IsLocked) return;
            if (value == false)
            {
                UC.ToggleBack.Fill = UC._leftColor;
                UC.ToggleDot.Fill = UC._leftColor;
                UC.ToggleDot.Margin = UC._leftSide;
            }
            else
            {
                UC.ToggleBack.Fill = UC._rightColor;
                UC.ToggleDot.Fill = UC._rightColor;
                UC.ToggleDot.Margin = UC._rightSide;
            }
            // Only the label for the current side is shown: true shows RightLabel, false shows
            // LeftLabel.
            UC.LeftLabel.Visibility = value ? Visibility.Collapsed : Visibility.Visible;
            UC.RightLabel.Visibility = value == false ? Visibility.Collapsed : Visibility.Visible;
        }


        public bool Toggled
        {
            get => (bool)GetValue(ToggledProperty);
            set => SetValue(ToggledProperty, value);
        }

        #endregion

        #region Constractor

        /// <summary>
        /// Toggled already defaults to true, so setting it here triggers no callback; the body
        /// paints the true state and label visibility itself.
        /// </summary>
        public UC_ToggleSwitch()
        {
            InitializeComponent();
            this.ToggleBack.Fill = _rightColor;
            this.ToggleDot.Fill = _rightColor;
            this.Toggled = true;
            this.ToggleDot.Margin = _rightSide;

            // LeftContent and RightContent are still null here, so the labels start empty until
            // those properties are set.
            this.LeftLabel.Content = LeftContent;
            LeftLabel.Visibility = Toggled ? Visibility.Collapsed : Visibility.Visible;

            this.RightLabel.Content = RightContent;
            RightLabel.Visibility = Toggled == false ? Visibility.Collapsed : Visibility.Visible;
        }

        #endregion

        protected void ToggleBack_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (!IsLocked)
            {
                ChangeToggle();
            }
        }

        protected void ToggleDot_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (!IsLocked)
            {
                ChangeToggle();
            }
        }

        /// <summary>
        /// Setting Toggled also runs ToggledChanged, which repaints the same way, and OptionToggle
        /// fires only after the labels are updated.
        /// </summary>
        private void ChangeToggle()
        {
            if (Toggled == true)
            {
                ToggleBack.Fill = _leftColor;
                ToggleDot.Fill = _leftColor;
                Toggled = false;
                ToggleDot.Margin = _leftSide;
            }
            else
            {
                ToggleBack.Fill = _rightColor;
                ToggleDot.Fill = _rightColor;
                Toggled = true;
                ToggleDot.Margin = _rightSide;
            }
            LeftLabel.Visibility = Toggled ? Visibility.Collapsed : Visibility.Visible;
            RightLabel.Visibility = Toggled == false ? Visibility.Collapsed : Visibility.Visible;
            OptionToggle?.Invoke(this, new EventArgs());
        }
    }
}
