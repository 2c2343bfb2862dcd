using System.Windows;
using System.Windows.Controls;
using VehicleDB.Models;

namespace VehicleDB
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            // This loads the XAML, and named elements are null until it has run.
            InitializeComponent();
        }
    }
}
