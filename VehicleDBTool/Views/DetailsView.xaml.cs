/*
 * Code-behind for the details panel. Each button opens a modal dialog fed from the DetailsModel in
 * the DataContext: the analog signal list, the named CAN messages, or the picture viewer.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using VehicleDB.Models;

namespace VehicleDB.Views
{
    /// <summary>
    /// Interaction logic for DetailsView.xaml
    /// </summary>
    public partial class DetailsView : UserControl
    {
        public DetailsView()
        {
            InitializeComponent();
        }

        private void Button_Analog_Click(object sender, RoutedEventArgs e)
        {
            AnalogSignalsView analogSignalsView = new AnalogSignalsView();
            analogSignalsView.DataContext = ((DetailsModel)DataContext).AnalogSignals;
            analogSignalsView.ShowDialog();
        }

        private void Button_CAN_Click(object sender, RoutedEventArgs e)
        {
            var data = ((DetailsModel)DataContext).ProfileData;
            CanSignalsView canSignalsView = new CanSignalsView(data);
            // Messages with a null or empty Name are dropped. The result is turned into a List
            // because CanSignalsView casts its DataContext to List<CanMessage>.
            canSignalsView.DataContext = data.CanMessages.Where(x => !string.IsNullOrEmpty(x.Name)).ToList();
            canSignalsView.ShowDialog();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // The picture list's ItemsSource is expected to be a List<BitmapImageWithInfo>, so the
            // viewer can page through the same pictures.
            var images = lstPictures.ItemsSource as List<BitmapImageWithInfo>;
            // The clicked button's Tag is the picture it shows, and its position in the list
            // becomes the viewer's starting index.
            var index = images.IndexOf((sender as Button).Tag as BitmapImageWithInfo);
            PictureView pictureView = new PictureView(images, index);
            pictureView.ShowDialog();
        }
    }
}
