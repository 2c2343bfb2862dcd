/*
 * Window with a Titulo string that defaults to "Prueba". Its constructor attaches a Loaded handler
 * whose body is empty.
 */
using Apps.Components;
using Microsoft.Win32;
using Models;
using System.Windows;
using System.Windows.Controls;
using VehicleDB.Models;

namespace VehicleDB
{
    /// <summary>
    /// Interaction logic for Window2.xaml
    /// </summary>
    public partial class Window2 : Window
    {
        public string Titulo { get; set; } = "Prueba";
        public Window2()
        {
            InitializeComponent();
            // The handler is attached after InitializeComponent, before the window can load.
            Loaded += Window2_Loaded;
        }

        private void Window2_Loaded(object sender, RoutedEventArgs e)
        {
        }
    }
}
