/*
 * Builds the certification tool's main window on top of AppTemplate. SetStagesList creates three
 * stages, connecting to SeeQ, installation checks and vehicle client info, and adds them to
 * _stages in that order. Each stage's view model is paired with a view that uses it as its
 * DataContext and is then registered with AddView. The installation check stage's model is passed
 * into the vehicle client info stage, so both stages work with one model. CreateReport sets a
 * certification-specific report before the shared report logic runs.
 */
using System.Collections.Generic;
using System.Windows;
using Apps;
using IxteVos.AppReportsRepository;

//sharedStage
using Apps.SharedStages.ConnectToSeeQ.ViewModels;
using Apps.SharedStages.ConnectToSeeQ.Views;

//ownStage
using CertificationTool.Stages.RegulationAndInstallationCheck.Views;
using CertificationTool.Stages.RegulationAndInstallationCheck.ViewModels;

using CertificationTool.Stages.VehicleClientInfoStage.Views;
using CertificationTool.Stages.VehicleClientInfoStage.ViewModels;

namespace CertificationTool
{
    public class CertificationToolWindow : AppTemplate
    {
        public CertificationToolWindow(InstallationCenterData icData, AlvoMex.ToolCommunication toolCommunication)
            : base(icData, toolCommunication)
        {
        }

        protected override void SetStagesList()
        {
            _stages = new List<StageTemplate>();

            //Shared stages for ToolApp
            ConnectToSeeQViewModel connectToSeeQVM = new ConnectToSeeQViewModel(
                title: (string)FindResource("ConnectToSeeQTitle"),
                icData: _installationCenterData,
                notification: false,
                toolType: AlvoMex.InstallationCenterApp_e.Certification);
            var connectToSeeQView = new ConnectToSeeQView { DataContext = connectToSeeQVM };
            connectToSeeQVM.AddView(connectToSeeQView);

            InstallationCheckViewModel installationCheckVm = new InstallationCheckViewModel(title: "Installation Checks", icData: _installationCenterData);
            var installationCheckview = new InstallationCheckView { DataContext = installationCheckVm };
            installationCheckVm.AddView(installationCheckview);

            // This stage is built after the installation check stage because it needs that stage's
            // InstallationCheckModel.
            VehicleClientInfoViewModel vehicleClientInfoVm = new VehicleClientInfoViewModel(title: "Certification", icData: _installationCenterData, installationCheckModel: installationCheckVm.InstallationCheckModel);
            var vehicleClientInfoview = new VehicleClientInfoView { DataContext = vehicleClientInfoVm };
            vehicleClientInfoVm.AddView(vehicleClientInfoview);

            _stages.Add(connectToSeeQVM);
            _stages.Add(installationCheckVm);
            _stages.Add(vehicleClientInfoVm);

        }
    	protected override Thickness GetAppStagesMargin()
        {
        	return new Thickness(0, 0, 0, 0);
    	}
		protected override void CreateReport()
        {
            // Assigned before calling the base so that _appReport is already set when the shared
            // report logic runs.
            _appReport = new CertificationToolAppReport();
            base.CreateReport();
        }
    }
}
