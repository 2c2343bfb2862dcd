/*
 * Draws a two-state switch whose Toggled dependency property picks the side: true puts the dot on
 * the right with the right color and right label, and false uses the left ones. Changes from code
 * or bindings repaint through ToggledChanged. Clicks go through ChangeToggle, which also raises
 * OptionToggle, so only clicks raise that event. IsLocked blocks both clicks and the repaint in
 * ToggledChanged, so setting Toggled while locked changes the value but not the look. The color
 * setters repaint the current side at once.
 */
namespace InstallationCenter.UserControls
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media;
    /// <summary>
    /// Interaction logic for UC_ToggleSwitch.xaml
    /// </summary>
    public partial class UC_ToggleSwitch : UserControl
    {
        public delegate void OptionToggleEvent(object sender, EventArgs e);
        /// <summary>
        /// Raised only after a click flips the switch, not when Toggled is set from code or a
        /// binding.
        /// </summary>
        public event OptionToggleEvent OptionToggle;
        private string _leftContent;
        private string _rightContent;
        /// <summary>
        /// Margins for the dot; the two differ only in which edge gets -95, which pushes the dot
        /// toward the left or the right.
        /// </summary>
        private Thickness _leftSide = new Thickness(-95, 0, 0, 0);
        private Thickness _rightSide = new Thickness(0, 0, -95, 0);
        private SolidColorBrush _rightColor = new SolidColorBrush(Color.FromRgb(0, 171, 189));
        private SolidColorBrush _leftColor = new SolidColorBrush(Color.FromRgb(199, 110, 250));
        /// <summary>
        /// Defaults to true and binds two-way by default, so a plain binding writes clicks back to
        /// its source.
        /// </summary>
        public static readonly DependencyProperty ToggledProperty = DependencyProperty.Register(nameof(Toggled), typeof(bool), typeof(UC_ToggleSwitch),
                    new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, ToggledChanged));

        /// <summary>
        /// A plain property with no change callback, so unlocking does not repaint; any value set
        /// while locked shows only after the next change or color set.
        /// </summary>
        public bool IsLocked { get; set; } = false;

        public UC_ToggleSwitch()
        {
            this.InitializeComponent();

            // Painted by hand because setting Toggled to its default of true does not change the
            // value, so ToggledChanged is not called here.
            this.ToggleBack.Fill = _rightColor;
            this.ToggleDot.Fill = _rightColor;
            this.Toggled = true;
            this.ToggleDot.Margin = _rightSide;

            // LeftContent and RightContent are still null at this point; their setters fill the
            // labels when values arrive later, e.g. from XAML attributes.
            this.LeftLabel.Content = this.LeftContent;
            this.LeftLabel.Visibility = this.Toggled ? Visibility.Collapsed : Visibility.Visible;
            this.RightLabel.Content = this.RightContent;
            this.RightLabel.Visibility = !this.Toggled ? Visibility.Collapsed : Visibility.Visible;
        }
        public SolidColorBrush RightColor
        {
            get
            {
                return this._rightColor;
            }

            set
            {
                this._rightColor = value;
                this.SetToggleInChangeColor();
            }
        }

        public SolidColorBrush LeftColor
        {
            get
            {
                return this._leftColor;
            }

            set
            {
                this._leftColor = value;
                this.SetToggleInChangeColor();
            }
        }
        /// <summary>
        /// Repaints the fill and the dot position for the current Toggled value; unlike
        /// ToggledChanged, it ignores IsLocked and leaves label visibility unchanged.
        /// </summary>
        private void SetToggleInChangeColor()
        {
            this.ToggleBack.Fill = this.Toggled == false ? this._leftColor : this._rightColor;
            this.ToggleDot.Fill = this.Toggled == false ? this._leftColor : this._rightColor;
            this.ToggleDot.Margin = this.Toggled == false ? this._leftSide : this._rightSide;
        }
        public string LeftContent
        {
            get
            {
                return this._leftContent;
            }

            set
            {
                this._leftContent = value;
                this.LeftLabel.Content = this._leftContent;
            }
        }

        public string RightContent
        {
            get
            {
                return this._rightContent;
            }

            set
            {
                this._rightContent = value;
                this.RightLabel.Content = this._rightContent;
            }
        }
        /// <summary>
        /// The getter reports only the right label's brush, while the setter gives both labels the
        /// same brush.
        /// </summary>
        public Brush ContentForeground
        {
            get
            {
                return this.RightLabel.Foreground;
            }
            set
            {
                this.RightLabel.Foreground = value;
                this.LeftLabel.Foreground = value;
            }
        }


        /// <summary>
        /// WPF calls this only when the effective value changes; while IsLocked is set, the new
        /// value is kept but nothing is repainted.
        /// </summary>
        private static void ToggledChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            UC_ToggleSwitch toggleSwitch = (UC_ToggleSwitch)d;
            bool newValue = (bool)e.NewValue;

            if (toggleSwitch.IsLocked)
                return;

            if (newValue == false)
            {
                toggleSwitch.ToggleBack.Fill = toggleSwitch._leftColor;
                toggleSwitch.ToggleDot.Fill = toggleSwitch._leftColor;
                toggleSwitch.ToggleDot.Margin = toggleSwitch._leftSide;
            }
            else
            {
                toggleSwitch.ToggleBack.Fill = toggleSwitch._rightColor;
                toggleSwitch.ToggleDot.Fill = toggleSwitch._rightColor;
                toggleSwitch.ToggleDot.Margin = toggleSwitch._rightSide;
            }
            toggleSwitch.LeftLabel.Visibility = newValue ? Visibility.Collapsed : Visibility.Visible;
            toggleSwitch.RightLabel.Visibility = !newValue ? Visibility.Collapsed : Visibility.Visible;
        }


        public bool Toggled
        {
            get
            {
                return (bool)GetValue(ToggledProperty);
            }
            set
            {
                SetValue(ToggledProperty, value);
            }
        }

        /// <summary>
        /// Clicks on the background and on the dot both flip the switch, unless it is locked.
        /// </summary>
        protected void ToggleBack_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (!this.IsLocked)
            {
                this.ChangeToggle();
            }
        }

        protected void ToggleDot_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (!this.IsLocked)
            {
                this.ChangeToggle();
            }
        }

        /// <summary>
        /// Paints the new side first; setting Toggled then also triggers ToggledChanged, which
        /// repaints the same way. The event fires last, so handlers see the new Toggled value and
        /// visuals.
        /// </summary>
        private void ChangeToggle()
        {
            if (this.Toggled)
            {
                this.ToggleBack.Fill = this._leftColor;
                this.ToggleDot.Fill = this._leftColor;
                this.Toggled = false;
                this.ToggleDot.Margin = this._leftSide;
            }
            else
            {
                this.ToggleBack.Fill = this._rightColor;
                this.ToggleDot.Fill = this._rightColor;
                this.Toggled = true;
                this.ToggleDot.Margin = this._rightSide;
            }

            this.LeftLabel.Visibility = this.Toggled ? Visibility.Collapsed : Visibility.Visible;
            this.RightLabel.Visibility = !this.Toggled ? Visibility.Collapsed : Visibility.Visible;
            if (OptionToggle!= null)
            {
                OptionToggle(this, new System.EventArgs());
            }
        }
    }
}
