/*
 * Checks the vehicle catalogue reader MT_VehicleSelection and the app report classes BaseAppReport
 * and StageReport against the Backend fixture. The catalogue tests queue JSON for the models and
 * model-info paths, then check the lists parsed from them. The report test walks one report
 * through stage entry, field and file updates, the serial number and the end time, then reads the
 * single POST it produced. The constructor clears the fixture and plants an uninitialised
 * ComputerDetails in its private static instance field, so report code finds the instance already
 * there.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using AlvoMex;
using DataLayer;
using IxteVo.AppReportsRepository;
using IxteVos;
using Models;
using SOLSANEX.SharedModels;
using Xunit;

namespace ClientApps.Tests
{
    [Collection("Backend")]
    public class IxteVosBackendTests
    {
        private const string ModelsPath = "/ICAPI/api/Vehicle/Models";
        private const string ModelInfoPath = "/ICAPI/api/Vehicle/ModelInfo";
        private readonly Backend _backend;
        /// <summary>
        /// A new GUID for each test instance, used to check that manufacturer IDs are carried into
        /// parsed models and into the model-info query.
        /// </summary>
        private readonly Guid _audi = Guid.NewGuid();

        public IxteVosBackendTests(Backend backend)
        {
            _backend = backend;
            _backend.Clear();
            // Mono has no WMI: the machine's details, which every report reads once, are left
            // empty here instead of being asked of WMI.
            var details = typeof(ComputerDetails).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static);
            // The field is set only while null, so the planted object is created once per process.
            // GetUninitializedObject skips every constructor and leaves all fields at their
            // defaults.
            if (details.GetValue(null) == null)
                details.SetValue(null, FormatterServices.GetUninitializedObject(typeof(ComputerDetails)));
        }

        [Fact]
        public void CatalogueGivesManufacturersWithTheirModelsAndAVehiclesProfiles()
        {
            // One manufacturer with two models and one engine type whose ID is Guid.Empty. The
            // models carry no manufacturerID of their own.
            _backend.Reply(ModelsPath, 200, "{\"manufacturers\":[{\"manufacturerID\":\"" + _audi + "\",\"manufacturerName\":\"Audi\",\"vehicleModelGroup\":[{\"modelName\":\"A4\"},{\"modelName\":\"Q5\"}]}],\"engineTypes\":[{\"engineTypesId\":\"" + Guid.Empty + "\",\"engineType\":\"Diesel\"}]}");
            _backend.Reply(ModelInfoPath, 200, "{\"manufacturerID\":\"" + _audi + "\",\"model\":\"A4\",\"vehicleModelGroup\":[{\"modelName\":\"A4\",\"productionYearBegin\":\"2015\",\"productionYearEnd\":\"2019\"}],\"profiles\":[{}],\"canMessages\":[]}");
            var selection = new MT_VehicleSelection();

            Assert.Equal(RequestStatus_e.OK, selection.GetManufacturersAndModels(out var manufacturers, out var engines));
            var audi = Assert.Single(manufacturers);
            Assert.Equal("Audi", audi.Manufacturer.ManufacturerName);
            Assert.Equal(new[] { "A4", "Q5" }, audi.VehicleInfo.Select(v => v.modelName));
            // Each model gets its manufacturerID from the parent entry, since the JSON gives it
            // only there.
            Assert.All(audi.VehicleInfo, v => Assert.Equal(_audi, v.manufacturerID));
            Assert.Equal("Diesel", Assert.Single(engines).engineType);

            // The manufacturer object from the first call is passed back in to ask for one model's
            // variants, profiles and CAN messages.
            Assert.Equal(RequestStatus_e.OK, selection.GetVehicleInfo(audi.Manufacturer, "A4", out var vehicles, out var profiles, out var canMessages));
            Assert.Equal("2019", Assert.Single(vehicles).productionYearEnd);
            Assert.Single(profiles);
            Assert.Empty(canMessages);
            // The model-info request carries the manufacturer ID in its query as mnfid.
            Assert.Contains("mnfid=" + _audi, _backend.Requests.Last().Query);
        }

        [Fact]
        public void CatalogueErrorsAreFatalAndAnEmptyOneIsEmpty()
        {
            // An empty catalogue still reads as OK, with an empty list.
            _backend.Reply(ModelsPath, 200, "{\"manufacturers\":[],\"engineTypes\":[]}");
            _backend.Reply(ModelInfoPath, 200, "{\"manufacturerID\":\"" + _audi + "\",\"model\":\"A6\",\"vehicleModelGroup\":[],\"profiles\":[],\"canMessages\":[]}");
            var selection = new MT_VehicleSelection();

            Assert.Equal(RequestStatus_e.OK, selection.GetManufacturersAndModels(out var manufacturers, out var engines));
            Assert.Empty(manufacturers);
            // The model-info reply names A6 and has an empty model group while A4 is asked for.
            // That gives FatalError and leaves vehicles null.
            Assert.Equal(RequestStatus_e.FatalError, selection.GetVehicleInfo(new VehicleManufacturerModel { VehiclesManufacturerId = _audi }, "A4", out var vehicles, out _, out _));
            Assert.Null(vehicles);
        }

        [Fact]
        public void ReportKeepsStageFieldsAndFilesAndPostsOnceWhenItEnds()
        {
            Guid id = Guid.NewGuid(), field = Guid.NewGuid();
            _backend.Reply("/ICAPI/api/AppReport", 200, "\"" + id + "\"");
            // The token is set straight away, valid for an hour, so the report's POST is not
            // refused as expired.
            WebServiceRequest.AccessToken = Backend.Token(DateTime.UtcNow.AddHours(1), "installer");
            var report = new BaseAppReport("TestReport");
            var stage = new StageReport(Guid.NewGuid());
            report.OnStageEntry(stage);

            // The same field ID is written twice, and the POST holds one field with the last
            // value, 2.5, sent as a string.
            stage.AddOrUpdatedField(field, 1.5);
            stage.AddOrUpdatedField(field, 2.5);
            // A second file with the same name is kept as well, renamed log(1).txt.
            stage.AddFile("log.txt", new byte[] { 1 }, Guid.Empty);
            stage.AddFile("log.txt", new byte[] { 2 }, Guid.Empty);
            report.SerialNumber = "2321ABC0102123456";
            // Once the serial number is set, the report exists as a local file at ReportPath.
            Assert.True(File.Exists(report.ReportPath));
            // Setting EndDateTime sends the report. The ID from the reply becomes AppReportId and
            // the local file is removed.
            report.EndDateTime = DateTime.UtcNow;

            Assert.Equal(id, report.AppReportId);
            Assert.False(File.Exists(report.ReportPath));
            // Exactly one request was made: none of the earlier changes posted anything.
            var posted = Assert.Single(_backend.Requests);
            var sent = Newtonsoft.Json.JsonConvert.DeserializeObject<AppReportModel>(posted.Body);
            Assert.Equal("2.5", Assert.Single(sent.AppReportAppTypeFsField).Value);
            Assert.Equal(new[] { "log.txt", "log(1).txt" }, sent.AppReportStage.Single().AppReportStageFile.Select(f => f.FileName));
        }
    }
}
