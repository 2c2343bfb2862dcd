/*
 * Drives VehicleDBViewModel the way the Installation Center opens it. Backend serves the catalogue
 * and one model's variants, profiles and CAN messages. InstallationCenterData supplies the country
 * lookup, and every ToolCommunication action is captured in a list. The test picks a vehicle
 * through the picker and checks the details and CSV rows. It then runs Open Wizard and builds a
 * second view model from the vehicle the wizard hands back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AlvoMex;
using Apps;
using Newtonsoft.Json;
using SOLSANEX.SharedModels;
using VehicleDB.ViewModels;
using Xunit;

namespace ClientApps.Tests
{
    [Collection("Backend")]
    public class VehicleDBTests
    {
        private readonly Backend _backend;

        public VehicleDBTests(Backend backend)
        {
            _backend = backend;
            _backend.Clear();
        }

        /// <summary>
        /// VehicleDBTool opened from the Installation Center: a vehicle picked through the
        /// catalogue, its CAN messages named once each for the CSV export, and Open Wizard handing
        /// the vehicle to the Installation Center, which the picker finds again when the wizard
        /// hands it back.
        /// </summary>
        [Fact]
        public void PickedVehicleGoesToTheWizardAndIsFoundAgainWhenItComesBack()
        {
            // New GUIDs link the replies together: variants point at profiles through canProfiles,
            // profiles point at CAN message IDs, and variants point at the country in the lookup.
            Guid audi = Guid.NewGuid(), diesel = Guid.NewGuid(), petrol = Guid.NewGuid(), germany = Guid.NewGuid();
            Guid p1 = Guid.NewGuid(), p2 = Guid.NewGuid(), speed = Guid.NewGuid(), brake = Guid.NewGuid();
            _backend.Reply("/ICAPI/api/Vehicle/Models", 200, JsonConvert.SerializeObject(new
            {
                manufacturers = new[] { new { manufacturerID = audi, manufacturerName = "Audi", vehicleModelGroup = new[] { new { modelName = "Q5" }, new { modelName = "A4" } } },
                                        new { manufacturerID = Guid.NewGuid(), manufacturerName = "BMW", vehicleModelGroup = new[] { new { modelName = "X1" } } } },
                engineTypes = new[] { new { engineTypesId = diesel, engineType = "Diesel" }, new { engineTypesId = petrol, engineType = "Petrol" } }
            }));
            // Two variants of the same model overlap in 2016–2017. Year 2017 lies in both, so the
            // picker offers both engine types. Choosing Diesel keeps the first variant, whose
            // profiles are p1 and p2.
            _backend.Reply("/ICAPI/api/Vehicle/ModelInfo", 200, JsonConvert.SerializeObject(new
            {
                manufacturerID = audi, model = "A4",
                vehicleModelGroup = new object[] {
                    new { modelName = "A4", productionYearBegin = "2015", productionYearEnd = "2017", engineType = diesel, engineCapacity = 2000, productionCountryID = germany, trim = "Sport", canProfiles = new[] { p1, p2 } },
                    new { modelName = "A4", productionYearBegin = "2016", productionYearEnd = "2018", engineType = petrol, engineCapacity = 1800, productionCountryID = germany, trim = (string)null, canProfiles = new Guid[0] } },
                profiles = new object[] {
                    new { vehicleSignalsProfileID = p1, speedCanMsgID = speed, signalcommunicationbustype = new { signalCommunicationBusName = "CAN" } },
                    new { vehicleSignalsProfileID = p2, brakeCanMsgID = brake, signalcommunicationbustype = new { signalCommunicationBusName = "J1939" },
                          vehicleSignalsProfileCanMessages = new[] { new { fieldName = "ReverseGear", mask = "16", byteStart = "3" } } } },
                canMessages = new object[] { new { canMessageID = speed }, new { canMessageID = brake, mask = "255", byteStart = "1", byteEnd = "2", factorA = "0.5", signed = "0", comment = "pedal" } }
            }));
            // FromTool "IC" marks the tool as opened from the Installation Center. The country
            // lookup gives the name carried in SelectedVehicle.
            var icData = new InstallationCenterData { FromTool = "IC",
                LookupTables = new InstCenterInitModel { Countries = new List<CountryModel> { new CountryModel { CountriesId = germany, CountryName = "Germany" } } } };
            var toolCommunication = new ToolCommunication();
            var actions = new List<(string Sender, ToolCommunication.Action Action, string[] Args)>();
            toolCommunication.ActionEvent += (sender, action, args) => actions.Add((sender, action, args));

            var vehicleDB = new VehicleDBViewModel(icData, toolCommunication);
            var picker = vehicleDB.ProfileSelectionModel;
            var details = vehicleDB.DetailsModel;
            picker.ManufacturerSelected = picker.Manufacturers[0];
            picker.CarModelSelected = picker.CarModels[0];
            // The years are the union of both variants' ranges, 2015 to 2018. Index 2 picks 2017.
            Assert.Equal(new[] { "2015", "2016", "2017", "2018" }, picker.Years.Select(x => x.Text));
            picker.YearSelected = picker.Years[2];
            Assert.Equal(new[] { "Diesel", "Petrol" }, picker.EngineTypes.Select(x => x.Text));
            picker.EngineTypeSelected = picker.EngineTypes[0];
            // The details stay hidden until a profile is picked.
            Assert.False(details.ViewDetails);
            picker.ProfileSelected = picker.Profiles[1];

            // p2 has a brake message, no speed message, and a ReverseGear field among its own CAN
            // messages, hence the flags checked next.
            Assert.Equal(p2, details.ProfileData.Profile.vehicleSignalsProfileID);
            // The view reads each CAN flag, and reads it again on every change notice.
            Assert.True(details.ViewDetails && details.BrakeCAN && !details.SpeedCAN && details.ReverseCAN && details.ReverseCAN);
            var rows = details.ProfileData.CanMessages.Where(x => !string.IsNullOrEmpty(x.Name)).Select(x => x.ToString());
            // Only named messages are exported. The brake row carries its mask, start and end
            // byte, signed flag, factor and comment. The ReverseGear profile field is exported as
            // "Reverse Gear" with its mask and start byte.
            Assert.Equal(new[] { "Brake,,255,,,1,2,,,0,,0.5,,,,,,,,,,,,,pedal\n", "Reverse Gear,,16,,,3,,,,,,,,,,,,,,,,,,,\n" }, rows);
            // With the J1939 profile picked, every message reports IsExtended.
            Assert.All(details.ProfileData.CanMessages, x => Assert.True(x.IsExtended));

            Assert.True(details.AllowOpenWizard);
            vehicleDB.OpenWizardCommand.Execute(null);
            var open = Assert.Single(actions);
            Assert.Equal(("VehicleDBTool", ToolCommunication.Action.Connect), (open.Sender, open.Action));
            // Open Wizard raises one Connect action from VehicleDBTool. Its argument is the JSON
            // of the pick: year 2017 as a number, engine capacity as a string, the country's name,
            // and the second profile as "Profile 2".
            Assert.Equal(JsonConvert.SerializeObject(new SelectedVehicle { ManufacturerName = "Audi", VehicleModelName = "A4", ProductionYear = 2017, EngineType = "Diesel", EngineCapacity = "2000", ProductionCountry = "Germany", Trim = "Sport", Profile = "Profile 2" }), open.Args[0]);

            // The wizard hands the vehicle back when it opens VehicleDBTool: the picker finds it again.
            icData.selectedVehicle = JsonConvert.DeserializeObject<SelectedVehicle>(open.Args[0]);
            // With FromTool set to "WizardTool", a new view model reselects the handed-back
            // vehicle down to p2 and does not offer Open Wizard.
            icData.FromTool = "WizardTool";
            var again = new VehicleDBViewModel(icData, toolCommunication).DetailsModel;
            Assert.Equal(p2, again.ProfileData.Profile.vehicleSignalsProfileID);
            Assert.False(again.AllowOpenWizard);
        }
    }
}
