/*
 * Checks the profile picker's cascade in one theory. It builds an in-memory response with one
 * project, two fleets, four profiles and two engine types, plus installation-center data that may
 * hold a selected vehicle. It then calls LoadData and compares the chosen fleet, model, year list,
 * capacities, trims and profile against each data row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Apps;
using CloneTool.Stages.ProfileBurn.Models;
using SOLSANEX.SharedModels;
using Xunit;

namespace ClientApps.Tests
{
    public class WHCloneToolTests
    {
        /// <summary>
        /// WHCloneTool's profile picker: each step takes its single option by itself, else the one of
        /// the vehicle on record; a year range gives one entry per year; no capacity is "N/A", no
        /// trim "Empty" (and picks the profiles without one); without a vehicle on record it waits.
        /// </summary>
        [Theory]
        [InlineData(2016, "N/A", "Empty,Sport", "A4 base")]
        [InlineData(2018, "1800", "Empty", "A4 new")]
        [InlineData(0, null, null, null)]
        public void CascadeTakesTheSingleOptionElseTheVehicleOnRecord(int year, string capacities, string trims, string profile)
        {
            Guid fleetA = Guid.NewGuid(), diesel = Guid.NewGuid(), petrol = Guid.NewGuid();
            var audi = new VehicleManufacturerModel { VehiclesManufacturerId = Guid.NewGuid(), ManufacturerName = "Audi" };
            var germany = new CountryModel { CountryName = "Germany" };
            // Every profile shares model "A4" and country Germany, so those steps have one option;
            // a null trim marks a profile without one.
            ShieldProfileModel Profile(string name, Guid fleet, VehicleManufacturerModel maker, short begin, short? end, Guid engine, int? capacity, string trim) =>
                new ShieldProfileModel { Name = name, ProjectFleetId = fleet, VehicleProfileTemplate = new VehicleProfileTemplateModel { VehicleInfo = new VehicleInfoModel {
                    Manufacturer = maker, ModelName = "A4", ProductionYearBegin = begin, ProductionYearEnd = end, EngineType = engine, EngineCapacity = capacity, ProductionCountry = germany, Trim = trim } } };
            // "B fleet" comes first but no profile references it. The BMW profile uses Guid.Empty,
            // which matches no listed fleet.
            var project = new ShieldProjectModel { Name = "P",
                ProjectFleet = new List<ProjectFleetModel> { new ProjectFleetModel { ProjectFleetId = Guid.NewGuid(), FleetName = "B fleet" }, new ProjectFleetModel { ProjectFleetId = fleetA, FleetName = "A fleet" } },
                ShieldProfile = new List<ShieldProfileModel> {
                    Profile("A4 base", fleetA, audi, 2015, 2017, diesel, null, null), Profile("A4 sport", fleetA, audi, 2015, 2017, diesel, null, "Sport"),
                    Profile("A4 new", fleetA, audi, 2018, null, petrol, 1800, null),
                    Profile("X1", Guid.Empty, new VehicleManufacturerModel { VehiclesManufacturerId = Guid.NewGuid(), ManufacturerName = "BMW" }, 2015, 2017, diesel, null, null) } };
            var response = new ShieldProfileSelectionRespModel { Project = new List<ShieldProjectModel> { project },
                EngineType = new List<EngineTypeModel> { new EngineTypeModel { EngineTypesId = petrol, EngineType = "Petrol" }, new EngineTypeModel { EngineTypesId = diesel, EngineType = "Diesel" } } };
            // Year 0 stands for no vehicle on record. The vehicle's trim "Empty" matches the
            // profiles whose trim is null.
            var icData = new InstallationCenterData { selectedVehicle = year == 0 ? null : new SelectedVehicle { ProductionYear = year, Trim = "Empty" } };

            // LoadData must run after construction to fill the selections asserted below.
            var picker = new ProfileSelectionModel(response, icData);
            picker.LoadData();

            Assert.Equal("A fleet", picker.ProjectFleetSelected.FleetName);
            Assert.Equal("A4", picker.CarModelSelected);
            // The 2015–2017 profiles give three entries that each carry the full range; the 2018
            // profile has a null end, so its single entry ends at 2018.
            Assert.Equal(new[] { "2015 2015-2017", "2016 2015-2017", "2017 2015-2017", "2018 2018-2018" }, picker.ProductionYears.Select(y => $"{y.Display} {y.Begin}-{y.End}"));
            // For 2016, the diesel profiles have no capacity ("N/A") and trims null and Sport, so
            // "A4 base" is picked; for 2018, capacity 1800 leads to "A4 new"; with no vehicle
            // every list stays null.
            Assert.Equal(capacities, picker.EngineCapacities == null ? null : string.Join(",", picker.EngineCapacities.Select(x => x.Text)));
            Assert.Equal(trims, picker.Trims == null ? null : string.Join(",", picker.Trims.Select(x => x.Text)));
            Assert.Equal(profile, picker.ProfileSelected?.Name);
        }
    }
}
