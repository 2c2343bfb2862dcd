/*
 * Hosts the site selection view; the code here only loads the XAML layout, with no state, handlers
 * or events of its own.
 */
using Newtonsoft.Json.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using AlvoMex;
using DataLayer;
using System.Management.Automation;

namespace InstallationCenter.UserControls
{
    /// <summary>
    /// Interaction logic for UC_SiteSelection.xaml
    /// </summary>
    public partial class UC_SiteSelection : UserControl
    {
        public UC_SiteSelection()
        {
            InitializeComponent();
            
        }
    }
}
