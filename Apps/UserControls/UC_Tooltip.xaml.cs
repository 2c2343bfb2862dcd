/*
 * Holds a tooltip's text, image and media URI as dependency properties that bind two-way and have
 * no change callbacks. On first construction it also lengthens how long tooltips stay open, across
 * the whole process.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Apps.UserControls
{
    public partial class UC_Tooltip
    {
        #region Constractor

        public UC_Tooltip()
        {
            InitializeComponent();
            // The static flag makes the override run once, because overriding metadata again for
            // the same type throws.
            if (!_isDurationSet)
            {
                // Changes the default ShowDuration for DependencyObject and its subclasses, so
                // tooltips stay open about 24.8 days (int.MaxValue milliseconds) unless an element
                // sets its own value.
                ToolTipService.ShowDurationProperty.OverrideMetadata(typeof(DependencyObject), new FrameworkPropertyMetadata(int.MaxValue));
                _isDurationSet = true;
            }
        }
        #endregion

        #region DependencyProperty – Text
        private static bool _isDurationSet;

        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        /// <summary>
        /// Defaults to an empty string rather than null, so bound text starts blank.
        /// </summary>
        public static readonly DependencyProperty TextProperty =
            DependencyProperty.Register("Text", typeof(string), typeof(UC_Tooltip),
                new FrameworkPropertyMetadata("", FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));
        #endregion

        #region DependencyProperty – ImageSource
        public ImageSource ImageSource
        {
            get => (ImageSource)GetValue(ImageSourceProperty);
            set => SetValue(ImageSourceProperty, value);
        }

        /// <summary>
        /// ImageSource and MediaSource both default to null until a value or binding supplies one.
        /// </summary>
        public static readonly DependencyProperty ImageSourceProperty =
            DependencyProperty.Register("ImageSource", typeof(ImageSource), typeof(UC_Tooltip),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));
        #endregion

        #region DependencyProperty – MediaSource
        public System.Uri MediaSource
        {
            get => (Uri)GetValue(MediaSourceProperty);
            set => SetValue(MediaSourceProperty, value);
        }

        public static readonly DependencyProperty MediaSourceProperty =
            DependencyProperty.Register("MediaSource", typeof(System.Uri), typeof(UC_Tooltip),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));
        #endregion
    }
}
