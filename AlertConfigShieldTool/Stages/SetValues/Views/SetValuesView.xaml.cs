/*
 * Code-behind for the Set Values view. When its stack panel changes size, each slider gets a left
 * and a right margin so that sliders with different ranges line up on one shared scale. That scale
 * is 0.1 to 6 for the six level sliders and 1 to 5 for the three TTC sliders.
 */
using AlertConfig.UserControls;
using System.Windows;
using System.Windows.Controls;

namespace AlertConfig.Stages.SetValues.Views
{
    /// <summary>
    /// Interaction logic for SetValuesView.xaml
    /// </summary>
    public partial class SetValuesView : UserControl
    {
        public SetValuesView()
        {
            InitializeComponent();
        }

        private void StackPanel_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            SetSliderSize(this.sldL1, e.NewSize.Width, 0.1, 6);
            SetSliderSize(this.sldL2, e.NewSize.Width, 0.1, 6);
            SetSliderSize(this.sldL3, e.NewSize.Width, 0.1, 6);
            SetSliderSize(this.sldL4, e.NewSize.Width, 0.1, 6);
            SetSliderSize(this.sldL5, e.NewSize.Width, 0.1, 6);
            SetSliderSize(this.sldL6, e.NewSize.Width, 0.1, 6);
            SetSliderSize(this.sldL2TTC, e.NewSize.Width, 1, 5);
            SetSliderSize(this.sldL5TTC, e.NewSize.Width, 1, 5);
            SetSliderSize(this.sldL6TTC, e.NewSize.Width, 1, 5);
        }

        /// <summary>
        /// The left margin is the share of the scale below the slider's Minimum, and the right
        /// margin is the share above its Maximum. Example: width 410 becomes 400; a slider from 1
        /// to 3 on the 0.1–6 scale gets 400·0.9/5.9 ≈ 61 on the left and 400·3/5.9 ≈ 203 on the
        /// right.
        /// </summary>
        private void SetSliderSize(UC_Slider sld, double width, double min, double max)
        {
            width -= 10;
            double margin1 = width * (sld.Minimum - min) / (max - min);
            double margin2 = width * (max - sld.Maximum) / (max - min);
            sld.Margin = new Thickness(margin1, 5, margin2, 0);
        }
    }
}
