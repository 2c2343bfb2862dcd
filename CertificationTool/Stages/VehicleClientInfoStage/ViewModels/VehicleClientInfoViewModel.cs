/*
 * Drives the vehicle and client certification stage. The constructor creates a
 * VehicleClientInfoModel from the centre data, the stage report and the installation check model,
 * then subscribes to its message, last-write and next-validation events. The commands pass
 * certification and PDF download straight to the model. Leaving the stage makes the model report
 * its data first.
 */
using System;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Input;


using Apps.MVVM;
using IxteVos.AppReportsRepository;
using SOLSANEX.SharedModels;
using CertificationTool.Stages.VehicleClientInfoStage.Models;
using CertificationTool.Stages.RegulationAndInstallationCheck.Models;

namespace CertificationTool.Stages.VehicleClientInfoStage.ViewModels
{
    public class VehicleClientInfoViewModel : Apps.StageTemplate
    {
        public VehicleClientInfoModel VehicleClientInfoModel { get; set; }
        public VehicleClientInfoViewModel(string title, Apps.InstallationCenterData icData, InstallationCheckModel installationCheckModel) 
            : base(title, icData)
        {
            AlwaysEnable = true;

            // The base constructor has already run at this point, so the model receives whatever
            // it left in _stageReport.
            VehicleClientInfoModel = new VehicleClientInfoModel(icData, _stageReport, installationCheckModel, this);
            VehicleClientInfoModel.MessageEvent += Model_Message;
            VehicleClientInfoModel.LastWriteChangedEvent += Model_LastWriteChangedEvent;
            VehicleClientInfoModel.IsNextValidatedEvent += Model_IsNextValidatedEvent;
        }

        public ICommand CertifyDranovexUnitCommand
        {
            // Each read of the property creates a new RelayCommand.
            get { return new RelayCommand(param => VehicleClientInfoModel.CertifyMobileyUnit()); }
        }

        public ICommand DownloadPdfCommand
        {
            get { return new RelayCommand(param => VehicleClientInfoModel.DownloadPDF()); }
        }

        public override void OnEntry()
        {
            base.OnEntry();
        }

        public override bool OnLeave()
        {
            // Runs before base.OnLeave, so the model reports its data even if the base then
            // refuses the leave.
            VehicleClientInfoModel.ReportData();
            return base.OnLeave();
        }

        /// <summary>
        /// Looks up the stage type named "VehicleInfo"; if no row has that name, FirstOrDefault
        /// yields Guid.Empty.
        /// </summary>
        public override Guid StageTypeId => _installationCenterData.LookupTables.AppReportStageTypes.Where(x => x.Name == "VehicleInfo").Select(x => x.AppReportStageTypeId).FirstOrDefault();
        
        protected override void GUIBuilder(object sender, System.Windows.RoutedEventArgs e)
        {

        }
    }
}
