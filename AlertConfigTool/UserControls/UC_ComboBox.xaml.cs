/*
 * A ComboBox subclass that adds one BorderCornerRadius dependency property, which its XAML can
 * bind to.
 */
using System.Windows;
using System.Windows.Controls;

namespace AlertConfig.UserControls
{
    /// <summary>
    /// Interaction logic for UC_ComboBox.xaml
    /// </summary>
    public partial class UC_ComboBox: ComboBox
    {
        /// <summary>
        /// Defaults to CornerRadius(0), giving square corners. BindsTwoWayByDefault makes a binding
        /// without an explicit Mode write changes back to its source.
        /// </summary>
        public static readonly DependencyProperty BorderCornerRadiusProperty =
                                                    DependencyProperty.Register("BorderCornerRadius", typeof(CornerRadius), typeof(UC_ComboBox),
        new FrameworkPropertyMetadata(new CornerRadius(0),
                                    FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public CornerRadius BorderCornerRadius
        {
            get { return (CornerRadius)GetValue(BorderCornerRadiusProperty); }
            set { SetValue(BorderCornerRadiusProperty, value); }
        }
        public UC_ComboBox()
        {
            InitializeComponent();
        }
    }
}
