using Models;
using System.Windows;
using System.Windows.Controls;

namespace AlertConfig
{
    /// <summary>
    /// Interaction logic for Window1.xaml
    /// </summary>
    public partial class Window1 : Window
    {
        public Window1()
        {
            // Builds the uc_SetValues SetValuesView declared in Window1.xaml.
            InitializeComponent();
        }
    }
}
