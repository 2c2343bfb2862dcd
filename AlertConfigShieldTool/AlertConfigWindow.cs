/*
 * Builds the main tool window on top of AppTemplate and defines its two stages in order: connect
 * to SeeQ, then set values. The window height is set to the primary screen height and then sized
 * to its content. SetStagesList creates each stage's view model and view and links them. It also
 * moves the Set Values view's button panel into the navigation's shared middle panel. CreateReport
 * assigns the tool's own report before the base report logic runs.
 */
using Apps;
using IxteVo;
using IxteVo.AppReportsRepository;
using AlertConfig.Stages.SetValues.ViewModels;
using AlertConfig.Stages.SetValues.Views;
using AlvoMex;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace AlertConfig
{
    public class AlertConfigWindow : AppTemplate
    {
        public AlertConfigWindow(InstallationCenterData icData, ToolCommunication toolCommunication) : base(icData, toolCommunication)
        {
            Window.GetWindow(this).WindowStartupLocation = WindowStartupLocation.Manual;
            Window.GetWindow(this).Height = SystemParameters.PrimaryScreenHeight;
            Window.GetWindow(this).SizeToContent = SizeToContent.Height;
        }

        protected override Thickness GetAppStagesMargin()
        {
            return new Thickness(0, 0, 0, 0);
        }

        protected override void SetStagesList()
        {
            _stages = new List<StageTemplate>();

            //Connect To SeeQ
            Apps.SharedStages.ConnectToSeeQ.ViewModels.ConnectToSeeQViewModel modelConnectToSeeQ = new Apps.SharedStages.ConnectToSeeQ.ViewModels.ConnectToSeeQViewModel(FindResource("ConnectToSeeQTitle"), _installationCenterData, false, InstallationCenterApp_e.AlertConfig);
            Apps.SharedStages.ConnectToSeeQ.Views.ConnectToSeeQView connectToSeeQView = new Apps.SharedStages.ConnectToSeeQ.Views.ConnectToSeeQView() { DataContext = modelConnectToSeeQ };
            
            modelConnectToSeeQ.AddView(connectToSeeQView);

            //Set Values
            SetValuesViewModel modelSetValues = new SetValuesViewModel("Set Values", _installationCenterData, _uc_Navigation.MiddlePanel);
            SetValuesView setValuesView = new SetValuesView() { DataContext = modelSetValues };
            
            modelSetValues.AddView(setValuesView);

            // A WPF element can have only one parent, so pnlButtons has to be detached from its
            // container before it can be added to the middle panel.
            setValuesView.pnlButtonsContainer.Children.Clear();
            _uc_Navigation.MiddlePanel.Children.Add(setValuesView.pnlButtons);
            // Outside the view's tree the panel would get its data context from the middle panel,
            // so it is set here so its bindings use the Set Values view model.
            setValuesView.pnlButtons.DataContext = modelSetValues;

            // The order of adding is the order of the stages: connecting comes before setting
            // values.
            _stages.Add(modelConnectToSeeQ);
            _stages.Add(modelSetValues);
        }

        protected override void CreateReport()
        {
            _appReport = new BaseAppReport("AlertConfigShieldAppReport");
            base.CreateReport();
        }
    }
}
