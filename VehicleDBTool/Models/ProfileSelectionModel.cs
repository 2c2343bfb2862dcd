using System;
using System.Collections.Generic;
using System.Linq;
using AlvoMex;
using Apps;
using Apps.MVVM;
using IxteVos;
using Models;

namespace VehicleDB.Models
{
    /// <summary>
    /// Backs the cascading vehicle picker: manufacturer, model, year, engine type, engine
    /// capacity, production country, trim and profile, from the vehicle catalogue. Each Selected
    /// setter rebuilds the list of the next step and selects in it the single option, or else the
    /// one of the vehicle on record (icData.selectedVehicle), or nothing; a null selection clears
    /// every step below it. The texts are those the wizard's vehicle selection shows, so the
    /// vehicle handed on is found there again.
    /// </summary>
    public class ProfileSelectionModel : BaseModel
    {
        private MT_VehicleSelection _vehicleSelection;
        private InstallationCenterData _icData;
        private List<EngineType> _engineTypes;
        private List<Profile> _profiles;
        private List<CanMessage> _canMessages;
        private TextValuePair<VehicleManufacturerAndModelsModel> _manufacturerSelected;
        private TextValuePair<VehicleInfo> _carModelSelected;
        private TextValuePair<List<VehicleInfo>> _yearSelected;
        private TextValuePair<List<VehicleInfo>> _engineTypeSelected;
        private TextValuePair<List<VehicleInfo>> _engineCapacitySelected;
        private TextValuePair<List<VehicleInfo>> _countrySelected;
        private TextValuePair<List<VehicleInfo>> _trimSelected;
        private TextValuePair<ProfileData> _profileSelected;

        public List<TextValuePair<VehicleManufacturerAndModelsModel>> Manufacturers { get; set; }
        public List<TextValuePair<VehicleInfo>> CarModels { get; set; }
        public List<TextValuePair<List<VehicleInfo>>> Years { get; set; }
        public List<TextValuePair<List<VehicleInfo>>> EngineTypes { get; set; }
        public List<TextValuePair<List<VehicleInfo>>> EngineCapacities { get; set; }
        public List<TextValuePair<List<VehicleInfo>>> Countries { get; set; }
        public List<TextValuePair<List<VehicleInfo>>> Trims { get; set; }
        public List<TextValuePair<ProfileData>> Profiles { get; set; }

        public ProfileSelectionModel(InstallationCenterData icData)
        {
            _icData = icData;
            _vehicleSelection = new MT_VehicleSelection();
        }

        /// <summary>
        /// Reads the catalogue's manufacturers and engine types; a failed request leaves the list
        /// empty.
        /// </summary>
        public void LoadData()
        {
            Manufacturers = new List<TextValuePair<VehicleManufacturerAndModelsModel>>();
            if (_vehicleSelection.GetManufacturersAndModels(out List<VehicleManufacturerAndModelsModel> manufacturers, out _engineTypes) == RequestStatus_e.OK)
                Manufacturers = manufacturers.OrderBy(x => x.Manufacturer.ManufacturerName).Select(x => new TextValuePair<VehicleManufacturerAndModelsModel>(x.Manufacturer.ManufacturerName, x)).ToList();
            OnPropertyChanged("Manufacturers");
            ManufacturerSelected = Choose(Manufacturers, _icData.selectedVehicle?.ManufacturerName);
        }

        public TextValuePair<VehicleManufacturerAndModelsModel> ManufacturerSelected
        {
            get { return _manufacturerSelected; }
            set
            {
                _manufacturerSelected = value;
                CarModels = value?.Value.VehicleInfo.OrderBy(x => x.modelName).Select(x => new TextValuePair<VehicleInfo>(x.modelName, x)).ToList();
                OnPropertyChanged("CarModels");
                OnPropertyChanged("ManufacturerSelected");
                CarModelSelected = Choose(CarModels, _icData.selectedVehicle?.VehicleModelName);
            }
        }

        public TextValuePair<VehicleInfo> CarModelSelected
        {
            get { return _carModelSelected; }
            set
            {
                _carModelSelected = value;
                Years = null;
                // The model's vehicles, profiles and CAN messages come from the server; a vehicle
                // made from 2015 to 2017 is listed under each of those years.
                if (value != null && _vehicleSelection.GetVehicleInfo(ManufacturerSelected.Value.Manufacturer, value.Value.modelName, out List<VehicleInfo> vehicles, out _profiles, out _canMessages) == RequestStatus_e.OK)
                {
                    Years = vehicles.SelectMany(v => ProductionYears(v).Select(year => new { year, v })).GroupBy(x => x.year).OrderBy(x => x.Key)
                        .Select(x => new TextValuePair<List<VehicleInfo>>(x.Key.ToString(), x.Select(y => y.v).ToList())).ToList();
                }
                OnPropertyChanged("Years");
                OnPropertyChanged("CarModelSelected");
                YearSelected = Choose(Years, _icData.selectedVehicle?.ProductionYear.ToString());
            }
        }

        public TextValuePair<List<VehicleInfo>> YearSelected
        {
            get { return _yearSelected; }
            set
            {
                _yearSelected = value;
                EngineTypes = Group(value, v => v.engineType != null ? _engineTypes.FirstOrDefault(x => x.engineTypesId == v.engineType)?.engineType : "NA");
                OnPropertyChanged("EngineTypes");
                OnPropertyChanged("YearSelected");
                EngineTypeSelected = Choose(EngineTypes, _icData.selectedVehicle?.EngineType);
            }
        }

        public TextValuePair<List<VehicleInfo>> EngineTypeSelected
        {
            get { return _engineTypeSelected; }
            set
            {
                _engineTypeSelected = value;
                EngineCapacities = Group(value, v => v.engineCapacity.ToString());
                OnPropertyChanged("EngineCapacities");
                OnPropertyChanged("EngineTypeSelected");
                EngineCapacitySelected = Choose(EngineCapacities, _icData.selectedVehicle?.EngineCapacity);
            }
        }

        public TextValuePair<List<VehicleInfo>> EngineCapacitySelected
        {
            get { return _engineCapacitySelected; }
            set
            {
                _engineCapacitySelected = value;
                Countries = Group(value, v => v.productionCountryID != null ? _icData.LookupTables.Countries.FirstOrDefault(x => x.CountriesId == v.productionCountryID)?.CountryName : "N/A");
                OnPropertyChanged("Countries");
                OnPropertyChanged("EngineCapacitySelected");
                CountrySelected = Choose(Countries, _icData.selectedVehicle?.ProductionCountry);
            }
        }

        public TextValuePair<List<VehicleInfo>> CountrySelected
        {
            get { return _countrySelected; }
            set
            {
                _countrySelected = value;
                Trims = Group(value, v => v.trim ?? "");
                OnPropertyChanged("Trims");
                OnPropertyChanged("CountrySelected");
                TrimSelected = Choose(Trims, _icData.selectedVehicle?.Trim);
            }
        }

        public TextValuePair<List<VehicleInfo>> TrimSelected
        {
            get { return _trimSelected; }
            set
            {
                _trimSelected = value;
                Profiles = null;
                if (value != null)
                {
                    // Profiles are numbered across the trim's vehicles; a vehicle without a profile
                    // still gives one entry, whose Profile is null.
                    Profiles = new List<TextValuePair<ProfileData>>();
                    foreach (VehicleInfo vehicle in value.Value)
                    {
                        Guid?[] profileIds = vehicle.canProfiles?.Length > 0 ? vehicle.canProfiles : new Guid?[] { null };
                        foreach (Guid? profileId in profileIds)
                        {
                            Profile profile = profileId == null ? null : _profiles.FirstOrDefault(x => x.vehicleSignalsProfileID == profileId);
                            Profiles.Add(new TextValuePair<ProfileData>("Profile " + (Profiles.Count + 1), new ProfileData() { Manufacturer = ManufacturerSelected.Value.Manufacturer, VehicleInfo = vehicle, Profile = profile, CanMessages = ProfileCanMessages(profile) }));
                        }
                    }
                }
                OnPropertyChanged("Profiles");
                OnPropertyChanged("TrimSelected");
                ProfileSelected = Choose(Profiles, _icData.selectedVehicle?.Profile);
            }
        }

        public TextValuePair<ProfileData> ProfileSelected
        {
            get { return _profileSelected; }
            set
            {
                _profileSelected = value;
                OnPropertyChanged("ProfileSelected");
            }
        }

        /// <summary>
        /// Records the chosen vehicle, by the texts of its steps, as the one handed on to the next
        /// tool.
        /// </summary>
        public void SetSelectedVehicle()
        {
            _icData.selectedVehicle = new SelectedVehicle() { ManufacturerName = ManufacturerSelected.Text, VehicleModelName = CarModelSelected.Text,
                ProductionYear = Convert.ToInt32(YearSelected.Text), EngineType = EngineTypeSelected.Text, EngineCapacity = EngineCapacitySelected.Text,
                ProductionCountry = CountrySelected.Text, Trim = TrimSelected.Text, Profile = ProfileSelected.Text };
        }

        /// <summary>
        /// The CAN messages the profile reads its signals from, so that only these are named and
        /// shown for it.
        /// </summary>
        private List<CanMessage> ProfileCanMessages(Profile profile)
        {
            if (profile == null)
                return new List<CanMessage>();
            Guid?[] ids = { profile.speedCanMsgID, profile.blinkerRightCanMsgID, profile.blinkerLeftCanMsgID, profile.wipersCanMsgID, profile.brakeCanMsgID, profile.highBeamCanMsgID };
            return _canMessages.Where(x => x.canMessageID != null && ids.Contains(x.canMessageID)).ToList();
        }

        private static IEnumerable<int> ProductionYears(VehicleInfo vehicle)
        {
            int begin = Convert.ToInt32(vehicle.productionYearBegin);
            int end = !string.IsNullOrEmpty(vehicle.productionYearEnd) ? Convert.ToInt32(vehicle.productionYearEnd) : begin;
            return Enumerable.Range(begin, Math.Max(end - begin + 1, 0));
        }

        /// <summary>
        /// The vehicles of the selection grouped by the text of the next step, in text order; null
        /// when nothing is selected.
        /// </summary>
        private static List<TextValuePair<List<VehicleInfo>>> Group(TextValuePair<List<VehicleInfo>> selected, Func<VehicleInfo, string> text)
        {
            return selected?.Value.GroupBy(text).OrderBy(x => x.Key).Select(x => new TextValuePair<List<VehicleInfo>>(x.Key, x.ToList())).ToList();
        }

        /// <summary>
        /// The single option, else the one whose text is that of the vehicle on record, else none.
        /// </summary>
        private static TextValuePair<T> Choose<T>(List<TextValuePair<T>> options, string text)
        {
            if (options?.Count == 1)
                return options[0];
            return text == null ? null : options?.FirstOrDefault(x => x.Text == text);
        }
    }
}
