/*
 * A window with two sliders on a shared 1 to 10 scale: sld1 spans 1 to 10 with value 4, and sld2
 * spans 3 to 7 with value 6. When the panel changes size, each slider gets margins in proportion
 * to where its range lies within 1 to 10, so matching tick values line up.
 */
using AlertConfig.UserControls;
using System.Windows;
using System.Windows.Controls;

namespace AlertConfig
{
    /// <summary>
    /// Interaction logic for Window1.xaml
    /// </summary>
    public partial class Window1 : Window
    {
        private double min = 1, max = 10;

        public Window1()
        {
            InitializeComponent();

            sld1.TicksList = new System.Collections.Generic.List<double>() { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10 };
            sld1.Value = 4;

            sld2.TicksList = new System.Collections.Generic.List<double>() { 3, 4, 5, 6, 7 };
            sld2.Value = 6;
        }

        private void StackPanel_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            SetSliderSize(sld1, e.NewSize.Width);
            SetSliderSize(sld2, e.NewSize.Width);
        }

        private void SetSliderSize(UC_Slider sld, double width)
        {
            width -= 10;
            // Example: width 910 becomes 900, and sld2 (3 to 7) gets 900·2/9 = 200 on the left and
            // 900·3/9 = 300 on the right, while sld1 gets no margins.
            double margin1 = width * (sld.Minimum - min) / (max - min);
            double margin2 = width * (max - sld.Maximum) / (max - min);
            sld.Margin = new Thickness(margin1, 0, margin2, 0);
        }
    }
}
