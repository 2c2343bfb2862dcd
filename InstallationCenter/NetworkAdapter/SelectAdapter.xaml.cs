/*
 * Lets the user choose one adapter backup file from the folder that Adapter.BackupData writes to.
 * A double-click on a listed path stores it in File and closes the dialog with a true result, so
 * the caller reads File after ShowDialog returns true.
 */
using System.Linq;
using System.IO;
using System;
using System.Management.Automation;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows;

namespace InstallationCenter.NetworkAdapter
{
    public partial class SelectAdapter : Window
    {
        public string File { get; set; }

        public SelectAdapter()
        {
            InitializeComponent();
        }

        /// <summary>
        /// If the backup folder does not exist yet, the list stays empty.
        /// </summary>
        public SelectAdapter(string permanentAddress)
        {
            InitializeComponent();
            string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Pelritec", "InstallationCenter", "Adapters");
            if (!Directory.Exists(path))
                return;
            // Backup names carry the address between underscores, so matching on that pattern
            // shows only this adapter's files.
            lstFiles.ItemsSource = Directory.GetFiles(path).Where(x => x.Contains("_" + permanentAddress + "_")).ToArray();
        }

        private void lstFiles_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            ListBox lst = sender as ListBox;
            // A double-click that doesn't land on a selected item leaves the dialog open.
            if (lst == null || lst.SelectedItem == null)
                return;

            File = lst.SelectedItem.ToString();
            DialogResult = true;

            Close();
        }
    }
}
