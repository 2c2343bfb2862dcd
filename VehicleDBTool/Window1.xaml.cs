/*
 * Window offering a Pictures list for binding and a button that shows a message box. Each read of
 * Pictures builds a new list of six entries. Every entry is a new BitmapImage loaded from the same
 * fixed local file and labelled "Manufacturer", so nothing is cached between reads.
 */
using Apps.Components;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media.Imaging;
using VehicleDB.Models;

namespace VehicleDB
{
    /// <summary>
    /// Interaction logic for Window1.xaml
    /// </summary>
    public partial class Window1 : Window
    {
        public List<BitmapImageWithInfo> Pictures
        {
            get
            {
                // A fresh list is created on every get, so repeated binding reads produce separate
                // lists and reload the image file each time.
                List<BitmapImageWithInfo> temp = new List<BitmapImageWithInfo>();
                temp.Add(new BitmapImageWithInfo(new BitmapImage(new Uri(@"C:\Users\jdoe\Pictures\angle3.jpg")), "Manufacturer"));
                temp.Add(new BitmapImageWithInfo(new BitmapImage(new Uri(@"C:\Users\jdoe\Pictures\angle3.jpg")), "Manufacturer"));
                temp.Add(new BitmapImageWithInfo(new BitmapImage(new Uri(@"C:\Users\jdoe\Pictures\angle3.jpg")), "Manufacturer"));
                temp.Add(new BitmapImageWithInfo(new BitmapImage(new Uri(@"C:\Users\jdoe\Pictures\angle3.jpg")), "Manufacturer"));
                temp.Add(new BitmapImageWithInfo(new BitmapImage(new Uri(@"C:\Users\jdoe\Pictures\angle3.jpg")), "Manufacturer"));
                temp.Add(new BitmapImageWithInfo(new BitmapImage(new Uri(@"C:\Users\jdoe\Pictures\angle3.jpg")), "Manufacturer"));
                return temp;
            }
        }
        public Window1()
        {
            InitializeComponent();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // The click only shows an "Open!" message box and changes no state.
            MessageBox.Show("Open!");
        }
    }
}
