/*
 * Shows a horizontal row of numbered step labels and highlights one as current. AddStep numbers
 * each label from its position and highlights the first step added. NavigationButtonClicked moves
 * the current step forward or back within bounds, and the StepsIndex setter does the restyling by
 * dimming the old label and emphasising the new one.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Apps.UserControls
{
   
    /// <summary>
    /// Interaction logic for UC_Steps.xaml
    /// </summary>
    public partial class UC_Steps : UserControl
    {
        protected List<Label> _stepsList;
        private const int _FONT_SIZE = 14;
        /// <summary>
        /// Zero-based index into _stepsList of the highlighted step.
        /// </summary>
        private int _stepsIndex;

        public UC_Steps()
        {
            InitializeComponent();
            _stepsList = new List<Label>();
            this.MaxHeight = 40;
            

            // default properties
            StepsStackPanel.Orientation = Orientation.Horizontal;
            GridPanel.HorizontalAlignment = HorizontalAlignment.Center;
        }

        public UC_Steps(List<string> steps) : this()
        {
            foreach (var step in steps)
            {
                AddStep(step);
            }
        }

        public void AddStep(string stepName)
        {
            Label label = new Label();

            // The number comes from the count before adding, so the third step reads "3. name".
            label.Content = (_stepsList.Count() + 1) + ". " + stepName;
            _stepsList.Add(label);

            label.FontSize = _FONT_SIZE;
            label.FontWeight = FontWeights.Bold;
            label.Margin = new Thickness(10, 2, 10, 2);
            label.Foreground = new SolidColorBrush(Color.FromArgb(255, 44, 66, 105));
            // New labels start dimmed; StepsIndex raises the current one to full opacity.
            label.Opacity = .3;

            StepsStackPanel.Children.Add(label);

            // auto set first item
            if (_stepsList.Count == 1)
                StepsIndex = 0;

            this.UpdateLayout();

        }



        public void NavigationButtonClicked(object sender, NavigationButtonClickedEventArgs e)
        {
            switch (e.NavigationButtonType)
            {
                case NavigationButtonType_e.CANCEL: // nothing to do
                    break;
                case NavigationButtonType_e.NEXT:
                    // With three steps the index stops at 2, so NEXT on the last step and BACK on
                    // the first do nothing.
                    if (StepsIndex < _stepsList.Count - 1)
                        StepsIndex++;
                    break;
                case NavigationButtonType_e.BACK:
                    if (StepsIndex > 0)
                        StepsIndex--;
                    break;

            }
        }        
        /// <summary>
        /// zero-based index of the current step
        /// </summary>
        public int StepsIndex
        {
            get
            {
                return _stepsIndex;          
            }
            set 
            {
                // The old label is dimmed before the range check, so a value of Count or more
                // leaves no step highlighted while the index stays unchanged. A negative value
                // passes the check, and indexing with it throws ArgumentOutOfRangeException.
                if (_stepsList.Count > 0)
                {
                    _stepsList[_stepsIndex].FontWeight = FontWeights.Bold;
                    _stepsList[_stepsIndex].Opacity = .3;  
                    if (_stepsList.Count > value)
                    {
                        _stepsIndex = value;
                        _stepsList[_stepsIndex].FontWeight = FontWeights.UltraBold;
                        _stepsList[_stepsIndex].Opacity = 1;
                    }
                }
            }
        }
    }
}
