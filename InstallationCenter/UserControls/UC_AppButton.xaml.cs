/*
 * Defines a button that exposes an image, a text and a tooltip text as dependency properties for
 * its XAML to bind to, and dims itself when disabled. Outside the designer each instance starts
 * collapsed, so it stays hidden until its Visibility is set elsewhere.
 */
using System;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.ComponentModel;

namespace InstallationCenter.UserControls
{
    /// <summary>
    /// Interaction logic for UC_AppButton.xaml
    /// </summary>
    public partial class UC_AppButton : Button
    {
        #region Definitions
        /// <summary>
        /// All three properties default to null and bind two-way by default, so a binding without
        /// an explicit mode can write back to its source.
        /// </summary>
        public static readonly DependencyProperty ImageSrcProperty = DependencyProperty.Register("ImageSrc", typeof(ImageSource), typeof(UC_AppButton), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register("Text", typeof(string), typeof(UC_AppButton), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));
        public static readonly DependencyProperty ToolTipTextProperty = DependencyProperty.Register("ToolTipText", typeof(string), typeof(UC_AppButton), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        private void Button_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var isEnabled = Convert.ToBoolean(e.NewValue);

            this.IsEnabled = isEnabled;
            // A disabled button is drawn at half opacity and an enabled one fully opaque.
            this.Opacity = isEnabled ? 1.0 : 0.5;
        }
        public ImageSource ImageSrc
        {
            get { return GetValue(ImageSrcProperty) as ImageSource; }
            set { SetValue(ImageSrcProperty, value); }
        }

        public string Text
        {
            get { return GetValue(TextProperty) as string; }
            set { SetValue(TextProperty, value); }
        }
        public string ToolTipText
        {
            get { return GetValue(ToolTipTextProperty) as string; }
            set { SetValue(ToolTipTextProperty, value); }
        }
        #endregion

        public UC_AppButton()
        {
            InitializeComponent();
            // This applies only at run time. In the designer the button stays visible so it can be
            // laid out.
            if (!DesignerProperties.GetIsInDesignMode(this))  
                this.Visibility = Visibility.Collapsed;
        }
    }
}
