/*
 * Dialog showing the named CAN messages of one profile and exporting them as a CSV file.
 * DetailsView must set the DataContext to a List<CanMessage> before the window opens, because the
 * export casts it directly. A CSV header row is written, followed by the unchanged ToString text
 * of each message.
 */
using Apps.Components;
using Microsoft.Win32;
using Models;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Shapes;
using VehicleDB.Models;

namespace VehicleDB.Views
{
    /// <summary>
    /// Interaction logic for CanSignalsView.xaml
    /// </summary>
    public partial class CanSignalsView : Window
    {
        ProfileData _pd;
        public CanSignalsView(ProfileData pd)
        {
            InitializeComponent();
            _pd = pd;
        }

        private void WindowBarDialog_Button1Click(object sender, RoutedEventArgs e)
        {
            // The suggested name joins manufacturer, model, production years and profile ID. A
            // missing Profile leaves the ID part empty.
            SaveFileDialog saveFileDialog1 = new SaveFileDialog()
            {
                FileName = GetValidFileName($"{_pd.Manufacturer.ManufacturerName}-{_pd.VehicleInfo.modelName}-{_pd.VehicleInfo.productionYearBegin}_{_pd.VehicleInfo.productionYearEnd}-{_pd.Profile?.vehicleSignalsProfileID.ToString()}"),
                DefaultExt = ".csv",
                Filter = "Text documents (.csv)|*.csv"
            };

            if(saveFileDialog1.ShowDialog() == true)
            {
                List<CanMessage> list = (List<CanMessage>)DataContext;
                string text = "Name,external Function,Mask,Code,Field,Byte Start,Byte End,Bit Start,Bit End,Signed,Order,FactorA,FactorB,Min value,Max value,Error value,Category,Parse,String After,Wave,Priority,Color,Font Size,Bit,Comment\n";

                foreach (var item in list)
                {
                    // No separator is added between items, so each message's ToString output
                    // decides its own row and line ending.
                    text += item.ToString();
                }

                System.IO.File.WriteAllText(saveFileDialog1.FileName, text);
            }
        }

        /// <summary>
        /// The first alternative replaces a trailing run of dots, together with any invalid
        /// characters before it, with one "_". The second replaces each run of invalid characters
        /// with "_". For example, "Ford/Focus-2010_2015-7." becomes "Ford_Focus-2010_2015-7_".
        /// </summary>
        private string GetValidFileName(string fileName)
        {
            var invalids = System.Text.RegularExpressions.Regex.Escape(new string(System.IO.Path.GetInvalidFileNameChars()));
            var replace = string.Format("([{0}]*\\.+$)|([{0}]+)", invalids);

            return System.Text.RegularExpressions.Regex.Replace(fileName, replace, "_");
        }
    }
}
