/*
 * Hosts a two-stage configuration tool inside the AppTemplate shell. The first stage is a
 * ConnectToSeeQ stage. The second is a set-values stage, built with the first stage's
 * ConnectToSeeQ object. The constructor gives the window the primary screen's height and then lets
 * its content decide the height. SetStagesList builds each view model, attaches its view, and
 * moves the set-values button panel into the shared navigation bar. CreateReport assigns a named
 * BaseAppReport before handing off to the base implementation.
 */
using System.Collections.Generic;
using System.Windows;
using DataLayer;
using AlvoMex;
using Apps;
using System.Windows.Controls;
using IxteVo.AppReportsRepository;
using AlertConfig.Stages.SetValues.Views;
using AlertConfig.Stages.SetValues.ViewModels;
using Apps.SharedStages.ConnectToSeeQ.Views;
using Apps.SharedStages.ConnectToSeeQ.ViewModels;

namespace AlertConfig
{
    public class AlertConfigWindow : AppTemplate
    {
        #region Constructor

        public AlertConfigWindow(InstallationCenterData icData, ToolCommunication toolCommunication)
            : base(icData, toolCommunication)
        {
            Window.GetWindow(this).WindowStartupLocation = WindowStartupLocation.Manual;
            // Height is assigned before SizeToContent because in WPF setting Height afterwards
            // would switch SizeToContent back to Manual.
            Window.GetWindow(this).Height = SystemParameters.PrimaryScreenHeight;
            Window.GetWindow(this).SizeToContent = SizeToContent.Height;
        }

        #endregion

        #region Overrides

        protected override Thickness GetAppStagesMargin()
        {
            return new Thickness(0, 0, 0, 0);
        }

        protected override void SetStagesList()
        {
            _stages = new List<StageTemplate>();


            ConnectToSeeQViewModel connectViewModel = new ConnectToSeeQViewModel(FindResource("ConnectToSeeQTitle"), _installationCenterData,  true, InstallationCenterApp_e.Configuration);
            ConnectToSeeQView connectView = new ConnectToSeeQView{ DataContext = connectViewModel };

            connectViewModel.AddView(connectView);

            // The set-values stage gets the ConnectToSeeQ object owned by the connect stage, so
            // both stages work on the same instance.
            SetValuesViewModel setValuesViewModel = new SetValuesViewModel("Set Values", _installationCenterData,connectViewModel.ConnectToSeeQ);
            SetValuesView setValuesView = new SetValuesView { DataContext = setValuesViewModel };

            setValuesViewModel.AddView(setValuesView);
            // Emptying pnlButtonsContainer detaches the button panel from the view, which is
            // needed because a WPF element can have only one parent panel.
            setValuesView.pnlButtonsContainer.Children.Clear();
            _uc_Navigation.MiddlePanel.Children.Add(setValuesView.pnlButtons);
            // Outside the view the panel no longer inherits the view's DataContext, so it is set
            // explicitly.
            setValuesView.pnlButtons.DataContext = setValuesViewModel;
            

            // Stages are added in the order they are shown, connect first.
            _stages.Add(connectViewModel);
            _stages.Add(setValuesViewModel);
        }

        protected override void CreateReport()
        {
            _appReport = new BaseAppReport("AlertConfigAppReport");

            base.CreateReport();
        }
        #endregion
    }
}
