/*
 * A window that is its own DataContext. It exposes a string list in ComboValues and a
 * RangeFeatureViewModel built over a FeatureModel preset with ticks 1 to 10, lower value 2 and
 * higher value 8. The model's HigherValueMax of 8 and LowerValueMax of 6 leave both start values
 * within bounds.
 */
using AlertConfig.Stages.SetValues.Models;
using AlertConfig.Stages.SetValues.ViewModels;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.ComponentModel;

namespace AlertConfig
{
    /// <summary>
    /// Interaction logic for Window2.xaml
    /// </summary>
    public partial class Window2 : Window
    {
        public RangeFeatureViewModel MyViewModel { get; set; }
        public List<string> ComboValues { get; set; }
        private FeatureModel _myModel = new FeatureModel();
        public Window2()
        {
            
            InitializeComponent();
            this.DataContext = this;
            ComboValues = new List<string>() { "moshe", "shlomo", "yosef" };
            _myModel.TicksList = new List<double> { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10 };
            _myModel.LowerValue = 2;
            _myModel.HigherValue = 8;
            _myModel.HigherValueMax = 8;
            _myModel.LowerValueMax = 6;

            _myModel.PropertyChanged += MyModel_PropertyChanged;


            // The view model is created only after every model value and the change handler are in
            // place.
            MyViewModel = new RangeFeatureViewModel(_myModel);
        }

        private void MyModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
           
        }
    }
}
