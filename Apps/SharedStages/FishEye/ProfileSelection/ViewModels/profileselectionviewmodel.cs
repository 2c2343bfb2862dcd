/*
 * Stage view model for choosing a profile. It builds a ProfileSelectionModel from the installation
 * data, the base stage report, the connection model and the app kind. It routes the model's
 * message, last-write and next-validation events to this stage's handlers. On each entry, Next is
 * enabled from whether a unit position is already selected.
 */
using Apps.MVVM;
using AlvoMex;
using Apps.SharedStages.FishEye.ProfileSelection.Models;
using System.Windows;
using System;
using Apps.SharedStages.ConnectToSeeQ;
using Apps.SharedStages.ConnectToSeeQ.Models;
using System.Linq;

namespace Apps.SharedStages.FishEye.ProfileSelection.ViewModels 
{
    public class ProfileSelectionViewModel : StageTemplate 
    {

        public ProfileSelectionModel ProfileSelectionModel { get; set; }

        public ProfileSelectionViewModel(string title, InstallationCenterData icData, ConnectToSeeQModel connectToSeeQ, InstallationCenterApp_e icApp) 
            : base(title, icData) 
        {
            // The model gets _stageReport from the base stage, so the base constructor must run
            // before this line.
            ProfileSelectionModel = new ProfileSelectionModel(icData, _stageReport, connectToSeeQ, icApp);

            ProfileSelectionModel.MessageEvent += new MessageDelegate(Model_Message);
            ProfileSelectionModel.LastWriteChangedEvent += new LastWriteChangedDelegate(Model_LastWriteChangedEvent);
            ProfileSelectionModel.IsNextValidatedEvent += new IsNextValidatedDelegate(Model_IsNextValidatedEvent);
        }
        
        public override void OnEntry() 
        {
            base.OnEntry();

            // This is recomputed on every entry, so a stage re-entered with a prior selection
            // allows Next at once, while one with none blocks it.
            IsNextValidated = ProfileSelectionModel.UnitPositionSelected != null;
        }

        public override bool OnLeave()
        {
            return base.OnLeave();
        }

        public override Guid StageTypeId
        {
            get
            {
                // The stage's type id is looked up by the row name "ShieldProfile" in the report
                // stage types table.
                var items = from recognitionGradeType in _installationCenterData.LookupTables.AppReportStageTypes
                            where recognitionGradeType.Name == "ShieldProfile"
                            select recognitionGradeType.AppReportStageTypeId;

                // First throws InvalidOperationException if no row has that name, and if several
                // do, the id of the first one is used.
                return items.First();
            }
        }


        protected override void GUIBuilder(object sender, RoutedEventArgs e)
        {
        }
    }
}
