/*
 * Builds the clone tool's window on top of AppTemplate with a single burn-profile stage. Before
 * creating that stage, it reloads any selected vehicle saved as JSON in the common
 * application-data folder into the shared installation data, so a vehicle chosen in an earlier run
 * is available again. The stage's view model gets the shared data and tool communication, and its
 * view is bound to it.
 */
using System.IO;

namespace CloneTool
{
    using Apps;
    using CloneTool.Stages.ProfileBurn.ViewModels;
    using CloneTool.Stages.ProfileBurn.Views;
    using AlvoMex;
    using Newtonsoft.Json;
    using System;
    using System.Collections.Generic;
    using System.Windows;

    public class CloneToolWindow : AppTemplate
    {
        public CloneToolWindow(InstallationCenterData icData, ToolCommunication toolCommunication) : base(icData, toolCommunication)
        {
            var windows = Window.GetWindow(this);
            windows.SizeToContent = SizeToContent.Height;
        }

        protected override void SetStagesList()
        {
            // ProfileBurnViewModel writes this same path when a burn becomes possible. When the
            // file is missing, selectedVehicle keeps whatever value it already had.
            var selectedVehicleFile = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Pelritec", "InstallationCenter", "selectedVehicle.json");
            if (File.Exists(selectedVehicleFile))
            {
                var json = File.ReadAllText(selectedVehicleFile);
                this._installationCenterData.selectedVehicle = JsonConvert.DeserializeObject<SelectedVehicle>(json);
            }
            _stages = new List<StageTemplate>();
            var profileBurnViewModel = new ProfileBurnViewModel("Burn Profile", _installationCenterData, _toolCommunication);
            var profileBurnView = new ProfileBurnView { DataContext = profileBurnViewModel};
            profileBurnViewModel.AddView(profileBurnView);
            _stages.Add(profileBurnViewModel);
        }

        protected override Thickness GetAppStagesMargin()
        {
            return new Thickness(0, 0, 0, 0);
        }

        protected override void CreateReport()
        {
            // The report object is assigned before base.CreateReport runs, so the base code works
            // on the clone tool's report type.
            this._appReport = new IxteVos.AppReportsRepository.WhCloneToolAppReport();
            base.CreateReport();
        }
    }
}
