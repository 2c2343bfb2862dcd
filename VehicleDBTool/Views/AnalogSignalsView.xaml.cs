/*
 * Window listing analog signals; a button click opens the signal's image in the shared picture
 * viewer.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using VehicleDB.Models;

namespace VehicleDB.Views
{
    /// <summary>
    /// Interaction logic for AnalogSignalsView.xaml
    /// </summary>
    public partial class AnalogSignalsView : Window
    {
        public AnalogSignalsView()
        {
            InitializeComponent();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // The button's Tag holds its bound AnalogSignal. Wrapping it in a one-element list at
            // index 0 makes PictureView hide its navigation buttons.
            AnalogSignal tag = (sender as Button).Tag as AnalogSignal;
            PictureView p = new PictureView(new List<BitmapImageWithInfo> { new BitmapImageWithInfo (tag.Image,tag.Signal)},0);
            p.ShowDialog();
        }
    }
}
