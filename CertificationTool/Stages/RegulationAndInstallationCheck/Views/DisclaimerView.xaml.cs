/*
 * A window whose button click handler simply closes it; InitializeComponent loads the content
 * defined in its XAML.
 */
using System.Windows;
using System.Windows.Controls;


namespace CertificationTool.Stages.RegulationAndInstallationCheck.Views
{
  /// <summary>
  /// Interaction logic for DisclaimerView.xaml
  /// </summary>
  public partial class DisclaimerView : Window
  {
    public DisclaimerView()
    {
      InitializeComponent();
    }
    private void Button_Click(object sender, RoutedEventArgs e)
    {
      Close();
    }
  }
}
