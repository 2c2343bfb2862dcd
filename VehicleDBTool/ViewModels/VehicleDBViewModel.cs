/*
 * Ties the main window to two models built over the same installation center data: a profile
 * selection model and a details model. Selection changes flow one way, from the profile list into
 * the details panel. The wizard command finishes the tool: it sets the selected vehicle, closes
 * with the OPEN_WIZARD status, and then sends an Open action that carries that vehicle as JSON.
 */
using Apps.MVVM;
using SOLSANEX.SharedModels;
using AlvoMex;
using Newtonsoft.Json;
using System.ComponentModel;
using System.Windows.Input;
using VehicleDB.Models;

namespace VehicleDB.ViewModels
{
    public class VehicleDBViewModel : BaseModel
    {
        ToolCommunication _toolCommunication; 
        Apps.InstallationCenterData _icData;
        public ProfileSelectionModel ProfileSelectionModel { get; set; }
        public DetailsModel DetailsModel { get; set; }
        public VehicleDBViewModel(Apps.InstallationCenterData icData, ToolCommunication toolCommunication)
        {
            _toolCommunication = toolCommunication;
            _icData = icData;
            DetailsModel = new DetailsModel(icData);
            ProfileSelectionModel = new ProfileSelectionModel(icData);
            // The handler is attached before LoadData, so any ProfileSelected change raised while
            // loading already reaches the details model.
            ProfileSelectionModel.PropertyChanged += ProfileSelectionModel_PropertyChanged;
            ProfileSelectionModel.LoadData();
        }


        private void ProfileSelectionModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "ProfileSelected")
            {
                // The null-conditional access sends null to ShowData when no profile is selected.
                DetailsModel.ShowData(ProfileSelectionModel.ProfileSelected?.Value);
            }
        }

        public ICommand OpenWizardCommand
        {
            get
            {
                // Each read of the property builds a new RelayCommand.
                return new RelayCommand((param) =>
                {
                    ProfileSelectionModel.SetSelectedVehicle();
                    Close(Apps.FinishStatus.OPEN_WIZARD);
                    // SetSelectedVehicle runs before this line, and only then is
                    // _icData.selectedVehicle serialized into the single argument string.
                    _toolCommunication.DoAction("VehicleDBTool", ToolCommunication.Action.Open, new string[] { JsonConvert.SerializeObject(_icData.selectedVehicle) });
                });
            }
        }

    }
}
