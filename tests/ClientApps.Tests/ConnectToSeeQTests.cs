using System;
using AlvoMex;
using Apps;
using Apps.SharedStages.ConnectToSeeQ.Models;
using IxteVos;
using SOLSANEX.SharedModels.AppSettings;
using Xunit;

namespace ClientApps.Tests
{
    /// <summary>
    /// The connect stage's model as the later stages use it for the tool's settings. (Its Connect
    /// cannot run under Mono: it shows messages and looks up strings through WPF, which Mono lacks.)
    /// </summary>
    [Collection("Backend")]
    public class ConnectToSeeQTests
    {
        private readonly Backend _backend;

        public ConnectToSeeQTests(Backend backend)
        {
            _backend = backend;
            _backend.Clear();
        }

        [Fact]
        public void AppSettingsAreTheToolsFromTheBackEndReadOnceWithDefaultsForWhatItLacks()
        {
            _backend.Reply("/ICAPI/api/AppSettings/AlertConfig", 200, "{\"Params\":{\"ISASettings\":{\"Value\":\"{\\\"MaxVehicleWeight\\\":3500}\"}}}");
            var model = new ConnectToSeeQModel(true, new StageReport(Guid.Empty), InstallationCenterApp_e.Configuration, new InstallationCenterData(), false);

            Assert.Equal(3500, model.GetAppSettings<ISASettings>().MaxVehicleWeight);
            Assert.Equal(new[] { "Center" }, model.GetAppSettings<GeneralSettings>().SplitDisplaySenderPositions);
            Assert.Single(_backend.Requests);
        }
    }
}
