using CertificationTool.Stages.RegulationAndInstallationCheck.ViewModels;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace CertificationTool.Stages.RegulationAndInstallationCheck.Views
{
  /// <summary>
  /// Interaction logic for InstallationCheckView.xaml
  /// </summary>
  public partial class InstallationCheckView : UserControl
  {

    public InstallationCheckView()
    {
      InitializeComponent();
    }

    private void BtnSelectAll_Click(object sender, RoutedEventArgs e)
    {
      // The disclaimer only appears when at least one check is still unticked; if all are ticked
      // already, nothing is shown.
      if (((InstallationCheckViewModel)DataContext).InstallationCheckModel.TestChecks.All(x => x.IsChecked) == false)
      {
        // The view is disabled while the modal is open and re-enabled after it returns.
        IsEnabled = false;
        DisclaimerView view = new DisclaimerView() { DataContext = DataContext };
        ShowDialog(view);
        IsEnabled = true;
      }
    }

    private void ShowDialog(Window w)
    {
      Window owner = Window.GetWindow(this);
      // Places the dialog near the mouse pointer, converted to screen coordinates, offset 40 right
      // and 30 up.
      Point ownerCenter = owner.PointToScreen(System.Windows.Input.Mouse.GetPosition(owner));
      w.Top = ownerCenter.Y - 30;
      w.Left = ownerCenter.X + 40;
      w.Owner = owner; // This will make the child window always be on top of the parent window.
      w.ShowDialog(); // This will make the modal pop-up window.
    }
  }
}
