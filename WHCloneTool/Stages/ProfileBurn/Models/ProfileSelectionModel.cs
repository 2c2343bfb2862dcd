/*
 * Builds a cascading vehicle-profile picker from one response object. The levels run project,
 * fleet, manufacturer, model, production year, engine type, engine capacity, country, trim and
 * then profile. The constructor only stores its inputs, so LoadData must run first to fill
 * Projects. Each selection setter rebuilds the next option list from the selected project's
 * ShieldProfile entries, filtered by every level above it. It then auto-selects an option when
 * there is exactly one, or one matching _icData.selectedVehicle, which runs the next setter, so
 * one assignment can cascade down to ProfileSelected and its summary text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Apps;
using Apps.MVVM;
using SOLSANEX.SharedModels;

namespace CloneTool.Stages.ProfileBurn.Models
{
    public class ProfileSelectionModel : BaseModel
    {
        /// <summary>
        /// Written only through SelectedProfileData, which ProfileSelected sets with a formatted
        /// summary.
        /// </summary>
        private string _selectedProfileData;

        /// <summary>
        /// Holds the Project list read by LoadData and the EngineType catalog read by
        /// ProductionYearSelected.
        /// </summary>
        private ShieldProfileSelectionRespModel _shieldProfileSelectionRespModel;

        private ShieldProjectModel _projectSelected;

        private ProjectFleetModel _projectFleetSelected;

        private VehicleManufacturerModel _vehicleManufacturerSelected;

        private string _carModelSelected;

        private ProductionYearsModel _productionYearSelected;

        private EngineTypeModel _engineTypeSelected;

        private TextValue<int?> _engineCapacitySelected;

        private string _countrySelected;

        private TextValue<string> _trimSelected;

        private ShieldProfileModel _profileSelected;

        /// <summary>
        /// When its selectedVehicle is non-null, that vehicle's names and values are used at each
        /// level to preselect the matching option in lists with more than one entry.
        /// </summary>
        private InstallationCenterData _icData;

        /// <summary>
        /// The option lists are replaced by the selection setters rather than edited, and each
        /// replacement is announced by name after that level's cascade has run.
        /// </summary>
        public List<ShieldProjectModel> Projects { get; set; }

        public List<ProjectFleetModel> ProjectFleets { get; set; }

        public List<VehicleManufacturerModel> VehicleManufacturers { get; set; }

        public List<string> CarModels { get; set; }

        public List<ProductionYearsModel> ProductionYears { get; set; }

        public List<EngineTypeModel> EngineTypes { get; set; }

        public List<TextValue<int?>> EngineCapacities { get; set; }

        public List<string> Countries { get; set; }

        public List<TextValue<string>> Trims { get; set; }

        public List<ShieldProfileModel> Profiles { get; set; }

        /// <summary>
        /// Notifies through SetField, while the selection properties assign fields directly and
        /// call OnPropertyChanged themselves.
        /// </summary>
        public string SelectedProfileData
        {
            set
            {
                SetField(ref _selectedProfileData, value, "SelectedProfileData");
            }
            get
            {
                return _selectedProfileData;
            }
        }

        /// <summary>
        /// Stores both arguments without reading them, so every option list stays null until
        /// LoadData runs.
        /// </summary>
        public ProfileSelectionModel(ShieldProfileSelectionRespModel shieldProfileSelectionRespModel, InstallationCenterData icData)
        {
            _icData = icData;
            _shieldProfileSelectionRespModel = shieldProfileSelectionRespModel;
        }

        public void LoadData()
        {
            // Projects are sorted by Name. With several projects and a preselected vehicle whose
            // ProjectName matches none, FirstOrDefault returns null, and the setter then sets
            // ProjectFleets to null.
            Projects = _shieldProfileSelectionRespModel.Project.OrderBy(x => x.Name).ToList();
            if (Projects.Count == 1)
                ProjectSelected = Projects[0];
            else if (_icData.selectedVehicle != null)
                ProjectSelected = Projects.FirstOrDefault(x => x.Name == _icData.selectedVehicle.ProjectName);

            // Raised last, so the whole cascade started by ProjectSelected has already sent its
            // own notifications.
            OnPropertyChanged("Projects");
        }

        public ShieldProjectModel ProjectSelected
        {
            get
            {
                return _projectSelected;
            }
            set
            {
                _projectSelected = value;
                // A null selection sets only the next list to null and does not reassign the
                // deeper selection properties.
                if (_projectSelected == null)
                {
                    ProjectFleets = null;
                }
                else
                {
                    // Fleets are sorted by FleetName, and the first fleet is always selected when
                    // any exist, without consulting _icData, unlike the other levels.
                    ProjectFleets = _projectSelected.ProjectFleet.OrderBy(n => n.FleetName).ToList();
                    if (ProjectFleets.Count > 0)
                        ProjectFleetSelected = ProjectFleets[0];
                }
                
                OnPropertyChanged("ProjectFleets");
                OnPropertyChanged("ProjectSelected");
            }
        }

        public ProjectFleetModel ProjectFleetSelected
        {
            get
            {
                return _projectFleetSelected;
            }
            set
            {
                _projectFleetSelected = value;
                if (_projectFleetSelected == null)
                {
                    VehicleManufacturers = null;
                }
                else
                {
                    // Keeps one manufacturer object per ManufacturerName, the first met in
                    // ShieldProfile order. Two manufacturers with the same name but different ids
                    // collapse into one, and the next levels filter by that first object's
                    // VehiclesManufacturerId.
                    VehicleManufacturers = _projectSelected.ShieldProfile.Where(x => x.ProjectFleetId == _projectFleetSelected.ProjectFleetId).Select(x => x.VehicleProfileTemplate.VehicleInfo.Manufacturer).GroupBy(t => t.ManufacturerName).Select(x => x.FirstOrDefault()).ToList();
                    if (VehicleManufacturers.Count == 1)
                        VehicleManufacturerSelected = VehicleManufacturers[0];
                    else if (_icData.selectedVehicle != null)
                        VehicleManufacturerSelected = VehicleManufacturers.FirstOrDefault(x => x.ManufacturerName == _icData.selectedVehicle.ManufacturerName);
                }
                OnPropertyChanged("VehicleManufacturers");
                OnPropertyChanged("ProjectFleetSelected");
            }
        }

        public VehicleManufacturerModel VehicleManufacturerSelected
        {
            get
            {
                return _vehicleManufacturerSelected;
            }
            set
            {
                _vehicleManufacturerSelected = value;
                if (_vehicleManufacturerSelected == null)
                {
                    CarModels = null;
                }
                else
                {
                    // Profiles must match both the fleet and the manufacturer id. Model names are
                    // deduplicated with ordinal string equality, so names that differ only in case
                    // stay separate.
                    CarModels = _projectSelected.ShieldProfile.Where(x => x.ProjectFleetId == _projectFleetSelected.ProjectFleetId && x.VehicleProfileTemplate.VehicleInfo.Manufacturer.VehiclesManufacturerId == _vehicleManufacturerSelected.VehiclesManufacturerId).Select(x => x.VehicleProfileTemplate.VehicleInfo.ModelName).Distinct().ToList();
                    if (CarModels.Count == 1)
                        CarModelSelected = CarModels[0];
                    else if (_icData.selectedVehicle != null)
                        CarModelSelected = CarModels.FirstOrDefault(x => x ==_icData.selectedVehicle.VehicleModelName);
                }
                OnPropertyChanged("CarModels");
                OnPropertyChanged("VehicleManufacturerSelected");
            }
        }

        public string CarModelSelected
        {
            get
            {
                return _carModelSelected;
            }
            set
            {
                _carModelSelected = value;
                if (_carModelSelected == null)
                {
                    ProductionYears = null;
                }
                else
                {
                    // Each matching profile's year range is encoded as "begin-end", and a missing
                    // end falls back to the begin year, so a profile with only 2019 becomes
                    // "2019-2019". Distinct removes only identical ranges, so overlapping ranges
                    // such as "2018-2020" and "2019-2019" both remain.
                    var years = _projectSelected.ShieldProfile.Where(x => x.ProjectFleetId == _projectFleetSelected.ProjectFleetId && x.VehicleProfileTemplate.VehicleInfo.Manufacturer.VehiclesManufacturerId == _vehicleManufacturerSelected.VehiclesManufacturerId && x.VehicleProfileTemplate.VehicleInfo.ModelName == _carModelSelected).Select(x => x.VehicleProfileTemplate.VehicleInfo.ProductionYearBegin + "-" + (x.VehicleProfileTemplate.VehicleInfo.ProductionYearEnd ?? x.VehicleProfileTemplate.VehicleInfo.ProductionYearBegin)).Distinct().ToList();

                    ProductionYears = new List<ProductionYearsModel>();
                    foreach (var year in years)
                    {
                        // Each range is split back into numbers and expanded year by year.
                        // "2018-2020" adds Display 2018, 2019 and 2020, each with Begin 2018 and
                        // End 2020. "2019-2019" then adds a second Display 2019 with Begin and End
                        // 2019, so one year can appear under two ranges.
                        var begin = Convert.ToInt16(year.Split('-')[0]);
                        var end = Convert.ToInt16(year.Split('-')[1]);

                        // When end is smaller than begin, the loop adds nothing for that range.
                        for (var i = begin; i <= end; i++)
                            ProductionYears.Add(new ProductionYearsModel() { Display = i, Begin = begin, End = end });
                    }

                    // A preselected vehicle's year is compared with Display as strings, and
                    // FirstOrDefault takes the first entry with that year. In the example above,
                    // that is the 2018-2020 range, which decides the profiles the next level sees.
                    if (ProductionYears.Count == 1)
                        ProductionYearSelected = ProductionYears[0];
                    else if (_icData.selectedVehicle != null)
                        ProductionYearSelected = ProductionYears.FirstOrDefault(x => x.Display.ToString() == _icData.selectedVehicle.ProductionYear.ToString());
                }

                OnPropertyChanged("ProductionYears");
                OnPropertyChanged("CarModelSelected");
            }
        }

        public ProductionYearsModel ProductionYearSelected
        {
            get
            {
                return _productionYearSelected;
            }
            set
            {
                _productionYearSelected = value;
                if (_productionYearSelected == null)
                {
                    EngineTypes = null;
                }
                else
                {
                    // Keeps catalog entries, in catalog order, whose EngineTypesId occurs among
                    // the profiles matching every level above. The year test requires both Begin
                    // and End to equal the selected range, not merely to contain Display. The
                    // inner profile query is evaluated again for each catalog entry.
                    EngineTypes = _shieldProfileSelectionRespModel.EngineType.Where(z => _projectSelected.ShieldProfile.Where(x => x.ProjectFleetId == _projectFleetSelected.ProjectFleetId &&  x.VehicleProfileTemplate.VehicleInfo.Manufacturer.VehiclesManufacturerId == _vehicleManufacturerSelected.VehiclesManufacturerId && x.VehicleProfileTemplate.VehicleInfo.ModelName == _carModelSelected && x.VehicleProfileTemplate.VehicleInfo.ProductionYearBegin == _productionYearSelected.Begin && (x.VehicleProfileTemplate.VehicleInfo.ProductionYearEnd ?? x.VehicleProfileTemplate.VehicleInfo.ProductionYearBegin) == _productionYearSelected.End).Select(x => x.VehicleProfileTemplate.VehicleInfo.EngineType).Distinct().Contains(z.EngineTypesId)).ToList();
                    if (EngineTypes.Count == 1)
                        EngineTypeSelected = EngineTypes[0];
                    else if (_icData.selectedVehicle != null)
                        EngineTypeSelected = EngineTypes.FirstOrDefault(x => x.EngineType == _icData.selectedVehicle.EngineType);
                }
                OnPropertyChanged("EngineTypes");
                OnPropertyChanged("ProductionYearSelected");
            }
        }

        public EngineTypeModel EngineTypeSelected
        {
            get
            {
                return _engineTypeSelected;
            }
            set
            {
                _engineTypeSelected = value;
                if (_engineTypeSelected == null)
                {
                    EngineCapacities = null;
                }
                else
                {
                    // A null capacity is labelled "N/A", and one entry is kept per label. Value
                    // stays a nullable int, so choosing "N/A" still matches null-capacity profiles
                    // later, because lifted equality treats null == null as true.
                    EngineCapacities = _projectSelected.ShieldProfile.Where(x => x.ProjectFleetId == _projectFleetSelected.ProjectFleetId && x.VehicleProfileTemplate.VehicleInfo.Manufacturer.VehiclesManufacturerId == _vehicleManufacturerSelected.VehiclesManufacturerId && x.VehicleProfileTemplate.VehicleInfo.ModelName == _carModelSelected && x.VehicleProfileTemplate.VehicleInfo.ProductionYearBegin == _productionYearSelected.Begin && (x.VehicleProfileTemplate.VehicleInfo.ProductionYearEnd ?? x.VehicleProfileTemplate.VehicleInfo.ProductionYearBegin) == _productionYearSelected.End && x.VehicleProfileTemplate.VehicleInfo.EngineType == _engineTypeSelected.EngineTypesId).Select(x => new TextValue<int?>() { Text = x.VehicleProfileTemplate.VehicleInfo.EngineCapacity == null ? "N/A" : x.VehicleProfileTemplate.VehicleInfo.EngineCapacity.ToString(), Value = x.VehicleProfileTemplate.VehicleInfo.EngineCapacity }).GroupBy(x => x.Text).Select(x => x.FirstOrDefault()).ToList();
                    if (EngineCapacities.Count == 1)
                        EngineCapacitySelected = EngineCapacities[0];
                    else if (_icData.selectedVehicle != null)
                        EngineCapacitySelected = EngineCapacities.FirstOrDefault(x => x.Text == _icData.selectedVehicle.EngineCapacity);
                }
                OnPropertyChanged("EngineCapacities");
                OnPropertyChanged("EngineTypeSelected");
            }
        }

        public TextValue<int?> EngineCapacitySelected
        {
            get
            {
                return _engineCapacitySelected;
            }
            set
            {
                _engineCapacitySelected = value;
                if (_engineCapacitySelected == null)
                {
                    Countries = null;
                }
                else
                {
                    // Filters on every level above, including capacity by its nullable Value, and
                    // keeps distinct ProductionCountry.CountryName values.
                    Countries = _projectSelected.ShieldProfile.Where(x => x.ProjectFleetId == _projectFleetSelected.ProjectFleetId && x.VehicleProfileTemplate.VehicleInfo.Manufacturer.VehiclesManufacturerId == _vehicleManufacturerSelected.VehiclesManufacturerId && x.VehicleProfileTemplate.VehicleInfo.ModelName == _carModelSelected && x.VehicleProfileTemplate.VehicleInfo.ProductionYearBegin == _productionYearSelected.Begin && (x.VehicleProfileTemplate.VehicleInfo.ProductionYearEnd ?? x.VehicleProfileTemplate.VehicleInfo.ProductionYearBegin) == _productionYearSelected.End && x.VehicleProfileTemplate.VehicleInfo.EngineType == _engineTypeSelected.EngineTypesId && x.VehicleProfileTemplate.VehicleInfo.EngineCapacity == _engineCapacitySelected.Value).Select(x => x.VehicleProfileTemplate.VehicleInfo.ProductionCountry.CountryName).Distinct().ToList();
                    if (Countries.Count == 1)
                        CountrySelected = Countries[0];
                    else if (_icData.selectedVehicle != null)
                        CountrySelected = Countries.FirstOrDefault(x => x == _icData.selectedVehicle.ProductionCountry);
                }
                OnPropertyChanged("Countries");
                OnPropertyChanged("EngineCapacitySelected");
            }
        }

        public string CountrySelected
        {
            get
            {
                return _countrySelected;
            }
            set
            {
                _countrySelected = value;
                if (_countrySelected == null)
                {
                    Trims = null;
                }
                else
                {
                    // A null trim is labelled "Empty" while its Value stays null. The profile
                    // filter later compares Trim with Value, so "Empty" selects exactly the
                    // profiles with a null trim.
                    Trims = _projectSelected.ShieldProfile.Where(x => x.ProjectFleetId == _projectFleetSelected.ProjectFleetId && x.VehicleProfileTemplate.VehicleInfo.Manufacturer.VehiclesManufacturerId == _vehicleManufacturerSelected.VehiclesManufacturerId && x.VehicleProfileTemplate.VehicleInfo.ModelName == _carModelSelected && x.VehicleProfileTemplate.VehicleInfo.ProductionYearBegin == _productionYearSelected.Begin && (x.VehicleProfileTemplate.VehicleInfo.ProductionYearEnd ?? x.VehicleProfileTemplate.VehicleInfo.ProductionYearBegin) == _productionYearSelected.End && x.VehicleProfileTemplate.VehicleInfo.EngineType == _engineTypeSelected.EngineTypesId && x.VehicleProfileTemplate.VehicleInfo.EngineCapacity == _engineCapacitySelected.Value && x.VehicleProfileTemplate.VehicleInfo.ProductionCountry.CountryName == _countrySelected).Select(x => new TextValue<string>() { Text = x.VehicleProfileTemplate.VehicleInfo.Trim == null ? "Empty" : x.VehicleProfileTemplate.VehicleInfo.Trim, Value = x.VehicleProfileTemplate.VehicleInfo.Trim }).GroupBy(x => x.Text).Select(x => x.FirstOrDefault()).ToList();
                    if (Trims.Count == 1)
                        TrimSelected = Trims[0];
                    else if (_icData.selectedVehicle != null)
                        TrimSelected = Trims.FirstOrDefault(x => x.Text == _icData.selectedVehicle.Trim);
                }
                OnPropertyChanged("Trims");
                OnPropertyChanged("CountrySelected");
            }
        }

        public TextValue<string> TrimSelected
        {
            get
            {
                return _trimSelected;
            }
            set
            {
                _trimSelected = value;
                if (_trimSelected == null)
                {
                    Profiles = null;
                }
                else
                {
                    // Profiles matching all nine filters are reduced to one per Name, keeping the
                    // first in ShieldProfile order. A preselected vehicle then picks one of them
                    // by its Profile name.
                    Profiles = _projectSelected.ShieldProfile.Where(x => x.ProjectFleetId == _projectFleetSelected.ProjectFleetId && x.VehicleProfileTemplate.VehicleInfo.Manufacturer.VehiclesManufacturerId == _vehicleManufacturerSelected.VehiclesManufacturerId && x.VehicleProfileTemplate.VehicleInfo.ModelName == _carModelSelected && x.VehicleProfileTemplate.VehicleInfo.ProductionYearBegin == _productionYearSelected.Begin && (x.VehicleProfileTemplate.VehicleInfo.ProductionYearEnd ?? x.VehicleProfileTemplate.VehicleInfo.ProductionYearBegin) == _productionYearSelected.End && x.VehicleProfileTemplate.VehicleInfo.EngineType == _engineTypeSelected.EngineTypesId && x.VehicleProfileTemplate.VehicleInfo.EngineCapacity == _engineCapacitySelected.Value && x.VehicleProfileTemplate.VehicleInfo.ProductionCountry.CountryName == _countrySelected && x.VehicleProfileTemplate.VehicleInfo.Trim == _trimSelected.Value).GroupBy(t => t.Name).Select(x => x.FirstOrDefault()).ToList();
                    if (Profiles.Count == 1)
                        ProfileSelected = Profiles[0];
                    else if (_icData.selectedVehicle != null)
                        ProfileSelected = Profiles.FirstOrDefault(x => x.Name == _icData.selectedVehicle.Profile);
                }
                OnPropertyChanged("Profiles");
                OnPropertyChanged("TrimSelected");
            }
        }

        public ShieldProfileModel ProfileSelected
        {
            get
            {
                return _profileSelected;
            }
            set
            {
                _profileSelected = value;
                // The summary is rebuilt only for a non-null profile, so setting null leaves the
                // previous SelectedProfileData text in place.
                if (_profileSelected != null)
                {
                    // Reads the project, manufacturer, model and year selections through their
                    // getters, which are all set when this is reached through the cascade. The
                    // year shown is Display, for example "Vehicle: Make Model 2019", not the
                    // Begin-End range used for filtering.
                    SelectedProfileData = string.Format("Project: {0}\nVehicle: {1} {2} {3}\nProfile Name: {4}", ProjectSelected.Name,
                        VehicleManufacturerSelected.ManufacturerName, CarModelSelected, ProductionYearSelected.Display, ProfileSelected.Name);
                }
                OnPropertyChanged("ProfileSelected");
            }
        }
    }
}
