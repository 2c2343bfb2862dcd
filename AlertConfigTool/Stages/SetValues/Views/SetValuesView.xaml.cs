/*
 * Code-behind that opens the warning dialog to edit or add IHC output warnings and passes the
 * results to SetValuesViewModel. Deletes go straight to the view model.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using AlertConfig.Stages.SetValues.Models;
using AlertConfig.Stages.SetValues.ViewModels;

namespace AlertConfig.Stages.SetValues.Views
{
    /// <summary>
    /// Interaction logic for SetValuesView.xaml
    /// </summary>
    public partial class SetValuesView : UserControl
    {
        public SetValuesView()
        {
            this.InitializeComponent();
        }

        private void Item_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            this.OpenIHCOutputWarning(sender);
        }

        private void EditIHC_Click(object sender, RoutedEventArgs e)
        {
            this.OpenIHCOutputWarning(sender);
        }

        /// <summary>
        /// Edits work on the warning object itself. OK keeps them with AcceptChanges and then asks
        /// the view model to refresh, while any other close rolls them back with CancelChanges.
        /// </summary>
        private void OpenIHCOutputWarning(object sender)
        {
            var m = (sender as FrameworkElement).DataContext as IHCOutputWarningModel;
            IHCOutputWarningView view = new IHCOutputWarningView(false) { DataContext = m };
            this.ShowIHCOutput(view);
            if (view.ResultOK)
            {
                m.AcceptChanges();
                (this.DataContext as SetValuesViewModel).IHC_PropertyChanged(null,null);
            }
            else
                m.CancelChanges();
        }

        /// <summary>
        /// A new warning reaches the view model's list only after OK; on cancel it is simply
        /// dropped.
        /// </summary>
        private void AddIHC_Click(object sender, RoutedEventArgs e)
        {
            var ihc = (this.DataContext as SetValuesViewModel).GetNewWarning();
            IHCOutputWarningView view = new IHCOutputWarningView(true) { DataContext = ihc };
            this.ShowIHCOutput(view);
            if (view.ResultOK)
            {
                ihc.AcceptChanges();
                (this.DataContext as SetValuesViewModel).AddNewWarning(ihc);
            }
        }

        private void DeleteIHC_Click(object sender, RoutedEventArgs e)
        {
            var m = (sender as FrameworkElement).DataContext as IHCOutputWarningModel;
            (this.DataContext as SetValuesViewModel).DeleteWarning(m);
        }

        /// <summary>
        /// Places the dialog with its top 270 pixels above the pointer and its left edge at the
        /// pointer. ShowDialog blocks until the dialog closes, so callers read a final ResultOK.
        /// </summary>
        private void ShowIHCOutput(IHCOutputWarningView w)
        {
            var mainWindow = Window.GetWindow(this);
            var position = mainWindow.PointToScreen(Mouse.GetPosition(mainWindow));
            w.Top = position.Y - 270;
            w.Left = position.X;
            w.Owner = mainWindow;
            w.ShowDialog();
        }
    }
}
