/*
 * Holds the vehicle and country settings used for speed-limit assistance (ISA) and checks each
 * entry as it is set. The constructor fetches vehicle types from a web request and builds the
 * speed-limit choices in the user's unit. Load then reads stored values from the AlfHandler and a
 * device info file, and Collect writes the edited values back to the same handler. Each setter
 * recomputes its own validity flag, and CanBurn reports whether all five flags hold. Whether ISA
 * is enabled decides which vehicle types and countries are offered, and choosing a vehicle type
 * resets class and articulation.
 */
using Apps;
using SOLSANEX.SharedModels;
using SOLSANEX.SharedModels.AppSettings;
using IxteVos;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace AlertConfig.Stages.SetValues.Models
{
    public class VehicleInfoModel : Apps.MVVM.BaseModel
    {
        private AlfHandler _alfHandler;
        private ISASettings _isaSettings;
        /// <summary>
        /// Raw vehicle categories from the web request; stays empty if the request fails, leaving
        /// no types or classes to choose.
        /// </summary>
        private List<VehicleTypeModel> _vehicleTypes = new List<VehicleTypeModel>();
        private double _speedLimitSelected;
        private CountryModel _country;
        private bool _isaSupported;
        private bool _isaEnabled;
        private bool _isaDisabled;
        private bool _haveVehicleClass;
        private bool _vehicleTypeValid;
        private bool _vehicleClassValid;
        private bool _vehicleWeightValid;
        private bool _isArticulatedValid;
        private bool _countryValid;
        private InstallationCenterData _icData;
        /// <summary>
        /// Device type read from the info file in Load; "EW3" rules out ISA support.
        /// </summary>
        private string _eyeWatchType;
        private string _vehicleTypeSelected;
        private string _vehicleClassSelected;
        private string _vehicleWeight;

        public string SpeedUnit { get; set; }

        public bool VehicleTypeValid
        {
            get
            {
                return _vehicleTypeValid;
            }
            set
            {
                SetField(ref _vehicleTypeValid, value);
            }
        }

        public bool CountryValid
        {
            get
            {
                return _countryValid;
            }
            set
            {
                SetField(ref _countryValid, value);
            }
        }

        public bool VehicleClassValid
        {
            get
            {
                return _vehicleClassValid;
            }
            set
            {
                SetField(ref _vehicleClassValid, value);
            }
        }

        public bool IsArticulatedValid
        {
            get
            {
                return _isArticulatedValid;
            }
            set
            {
                SetField(ref _isArticulatedValid, value);
            }
        }

        public bool VehicleWeightValid
        {
            get
            {
                return _vehicleWeightValid;
            }
            set
            {
                SetField(ref _vehicleWeightValid, value);
            }
        }

        public bool HaveVehicleClass
        {
            get
            {
                return _haveVehicleClass;
            }
            set
            {
                SetField(ref _haveVehicleClass, value);
            }
        }

        public bool ISASupported
        {
            get
            {
                return _isaSupported;
            }
            set
            {
                SetField(ref _isaSupported, value);
            }
        }

        public bool IsaDisabled
        {
            get { return _isaDisabled; }
            set
            {
                SetField(ref _isaDisabled, value);
            }
        }

        public string VehicleWeightRange { get; set; }

        public List<CountryModel> Countries { get; set; }

        public bool ISAEnabled
        {
            get { return _isaEnabled; }
            set
            {
                _isaEnabled = value;
                IsaDisabled = !value;

                // With ISA off, every category name is offered, those starting with M or N first
                // and then the rest, each group distinct and sorted, along with all countries by
                // name.
                if (!_isaEnabled)
                {
                    VehicleTypes = new List<string>();
                    VehicleTypes.AddRange(_vehicleTypes
                        .Where(x => x.VehicleTypeCateg.Name.StartsWith("M") || x.VehicleTypeCateg.Name.StartsWith("N"))
                        .Select(x => x.VehicleTypeCateg.Name).Distinct().OrderBy(x => x));
                    VehicleTypes.AddRange(_vehicleTypes
                        .Where(x => !x.VehicleTypeCateg.Name.StartsWith("M") && !x.VehicleTypeCateg.Name.StartsWith("N"))
                        .Select(x => x.VehicleTypeCateg.Name).Distinct().OrderBy(x => x));

                    Countries = _icData.LookupTables.Countries.OrderBy(x => x.CountryName).ToList();
                }
                else
                {
                    // With ISA on, only the ISA settings' vehicle types are offered, and only
                    // countries whose code is in the ISA country list.
                    VehicleTypes = _isaSettings.VehicleTypes;
                    Countries = _icData.LookupTables.Countries.Where(x => _isaSettings.Countries.Contains(x.CountryCode.Value)).OrderBy(x=> x.CountryName).ToList();
                }

                // Re-running the weight setter is needed because an empty weight is valid only
                // while ISA is off.
                VehicleWeight = _vehicleWeight;
                OnPropertyChanged("Countries");
                OnPropertyChanged("VehicleTypes");
                OnPropertyChanged("ISAEnabled");
            }
        }

        public string VehicleTypeSelected
        {
            get { return _vehicleTypeSelected; }
            set
            {
                _vehicleTypeSelected = value;
                // Classes are the subcategory names of entries in the chosen category that have
                // one; an empty list means the category has no classes.
                VehicleClasses = _vehicleTypes.Where(x => x.VehicleTypeCateg.Name == _vehicleTypeSelected && x.VehicleTypeSubCateg != null).Select(x => x.VehicleTypeSubCateg.Name).ToList();
                VehicleClasses.Sort();
                HaveVehicleClass = VehicleClasses.Count > 0;
                // HaveVehicleClass must be set before these resets, since the class and
                // articulation setters read it to decide whether an empty value is still valid.
                IsArticulated = null;
                VehicleClassSelected = null;

                VehicleTypeValid = !string.IsNullOrEmpty(_vehicleTypeSelected);
                CanBurn();

                OnPropertyChanged("VehicleClasses");
                OnPropertyChanged("VehicleTypeSelected");
            }
        }

        public string VehicleClassSelected
        {
            get { return _vehicleClassSelected; }
            set
            {
                _vehicleClassSelected = value;
                // An empty class is valid only when the selected type has no classes.
                VehicleClassValid = !string.IsNullOrEmpty(_vehicleClassSelected) || !HaveVehicleClass;
                CanBurn();
                OnPropertyChanged("VehicleClassSelected");
            }
        }

        private bool? _isArticulated = null;
        public bool? IsArticulated
        {
            get { return _isArticulated; }
            set
            {
                _isArticulated = value;
                // Same rule as the class: null is valid only when there are no classes.
                IsArticulatedValid = _isArticulated != null || !HaveVehicleClass;
                CanBurn();
                OnPropertyChanged("IsArticulated");
            }
        }

        public double SpeedLimitSelected
        {
            get { return _speedLimitSelected; }
            set
            {
                _speedLimitSelected = value;
                CanBurn();
                OnPropertyChanged("SpeedLimitSelected");
            }
        }

        public CountryModel Country
        {
            get { return _country; }
            set
            {
                _country = value;
                // Same support rule as in Load, applied to the newly chosen country and using the
                // device type read there.
                ISASupported = (!_icData.FeaturesDenied.Contains("ISA")) && _country != null && _isaSettings.Countries.Contains(_country.CountryCode.Value) && _eyeWatchType != "EW3";
                CountryValid = _country != null;
                CanBurn();
                OnPropertyChanged("Country");
            }
        }

        public List<string> VehicleTypes { get; set; } = new List<string>();

        public List<string> VehicleClasses { get; set; } = new List<string>();

        public List<double> SpeedLimits { get; set; } = new List<double>();

        public Dictionary<double, string> SpeedLimitsDisplay { get; set; } = new Dictionary<double, string>();

        public string VehicleWeight
        {
            get
            {
                return _vehicleWeight;
            }
            set
            {
                _vehicleWeight = value;
                // An empty weight is accepted only when ISA is off; otherwise it must parse and
                // not exceed MaxVehicleWeight.
                if (!ISAEnabled && string.IsNullOrEmpty(_vehicleWeight))
                {
                    VehicleWeightValid = true;
                }
                else
                {
                    double num;
                    // AllowDecimalPoint alone rejects signs, thousands separators and surrounding
                    // spaces; with a maximum of 40, "12.5" passes in a culture using a point, "45"
                    // parses but fails the limit, and "-3" fails to parse.
                    VehicleWeightValid = double.TryParse(_vehicleWeight, NumberStyles.AllowDecimalPoint, CultureInfo.CurrentCulture, out num);

                    if (VehicleWeightValid && num > _isaSettings.MaxVehicleWeight)
                    {
                        VehicleWeightValid = false;
                    }
                }
                CanBurn();

                OnPropertyChanged("VehicleWeight");
            }
        }

        public VehicleInfoModel(InstallationCenterData icData, ISASettings isaSettings)
        {
            _icData = icData;
            _isaSettings = isaSettings;
            SpeedUnit = _icData.UserInfo.UseImperialUnits == true ? "(mph)" : "(kph)";
            VehicleWeightRange = string.Format("0 - {0} tons", _isaSettings.MaxVehicleWeight);

            GetVehicleTypes();

            List<int> speed = _icData.UserInfo.UseImperialUnits == true ? isaSettings.SpeedLimitsMPH : isaSettings.SpeedLimitsKMH;

            // The off choice is a sentinel eight below the lowest limit, e.g. limits 30, 40, 50
            // give 22, shown as "off"; the conversions map it to and from -1. The speed list needs
            // at least one entry.
            _offSpeedLimit = speed[0] - 8;
            SpeedLimits.Add(_offSpeedLimit);
            SpeedLimitsDisplay.Add(_offSpeedLimit, "off");
            foreach (int i in speed)
            {
                SpeedLimits.Add(i);
                SpeedLimitsDisplay.Add(i, i.ToString());
            }
        }

        /// <summary>
        /// Sentinel speed standing for off, in the display unit.
        /// </summary>
        private int _offSpeedLimit;
        /// <summary>
        /// Turns a display-unit speed into km/h for storage: off becomes -1, and mph values are
        /// multiplied by 1.60934 and rounded, so 30 becomes 48; metric values pass through.
        /// </summary>
        private int GetValueInKmh(int val)
        {
            if (val == _offSpeedLimit)
                return -1;

            return (int)Math.Round(_icData.UserInfo.UseImperialUnits == true ? val * 1.60934 : val); //convert to kmh
        }

        /// <summary>
        /// Reverse of GetValueInKmh, turning a stored km/h value into the display unit: -1 becomes
        /// the off sentinel, and under imperial units 48 becomes 29.8, rounded to 30; metric values
        /// pass through.
        /// </summary>
        private int GetValueInMph(int val)
        {
            if (val == -1)
                return _offSpeedLimit;

            return (int)Math.Round(_icData.UserInfo.UseImperialUnits == true ? val * 0.621371 : val); //convert to mph
        }

        public void Load(AlfHandler alfHandler)
        {
            _alfHandler = alfHandler;

            RegularFile file;
            MT_FfsIo.Instance.ReadRegularFile("/proc/ims/info.cfg", out file);

            // If no file is read, the device type is treated as empty, which does not block ISA.
            _eyeWatchType = file != null ? file.GetValue("EyeWatch", "ew_type") : "";

            int? countryId = _alfHandler.GetValue<int?>("countryId");
            // Support here needs the ISA feature not denied, a stored country in the ISA list and
            // a device type other than "EW3".
            ISASupported = (!_icData.FeaturesDenied.Contains("ISA")) && countryId != null && _isaSettings.Countries.Contains(countryId.Value) && _eyeWatchType != "EW3";

            // The stored enable flag defaults to off and the suspended speed to -1, which maps to
            // the off choice.
            bool isaEnabled = _alfHandler.GetValue<bool>("ISA_enabled", false);
            int suspendedSpeed = _alfHandler.GetValue<int>("ISA_suspendedSpeed", -1);

            SpeedLimitSelected = GetValueInMph(suspendedSpeed);
            // Vehicle type is set before class and articulation because its setter resets both to
            // null.
            VehicleTypeSelected = _alfHandler.GetValue<string>("ISA_vehicleType");
            VehicleClassSelected = _alfHandler.GetValue<string>("ISA_vehicleClass");
            IsArticulated = _alfHandler.GetValue<bool?>("ISA_isArticulated");
            // Weight is validated here with ISA still in its prior state and checked again when
            // ISAEnabled is set below.
            VehicleWeight = _alfHandler.GetValue<double>("ISA_vehicleWeight").ToString();

            // A stored enabled flag is honored only when ISA is supported.
            ISAEnabled = isaEnabled && ISASupported;

            // Country is set last so its setter can use the device type read above and recompute
            // support for the stored country.
            if (countryId != null)
                Country = _icData.LookupTables.Countries.Where(x => x.CountryCode == countryId).FirstOrDefault();
        }

        public void Collect()
        {
            // The enable flag is written only when ISA is supported, leaving any stored value
            // otherwise untouched.
            if (ISASupported)
                _alfHandler.SetValue<bool?>("ISA_enabled", ISAEnabled);
            // An empty weight is stored as 0; otherwise it is converted with the current culture,
            // the same culture the validation parse uses.
            _alfHandler.SetValue<double>("ISA_vehicleWeight", !string.IsNullOrEmpty(VehicleWeight) ? Convert.ToDouble(VehicleWeight) : 0);
            _alfHandler.SetValue<string>("ISA_vehicleType", VehicleTypeSelected);
            // An empty class is stored as "none" and an unset articulation as false.
            _alfHandler.SetValue<string>("ISA_vehicleClass", !string.IsNullOrEmpty(VehicleClassSelected) ? VehicleClassSelected : "none");
            _alfHandler.SetValue<bool>("ISA_isArticulated", IsArticulated != null && IsArticulated.Value);

            // The speed is stored in km/h, with off as -1.
            _alfHandler.SetValue<int>("ISA_suspendedSpeed", GetValueInKmh((int)SpeedLimitSelected));

            // Country must be set here, as its fields are read directly; it is stored whole as
            // JSON and again as separate fields, with region and country codes written only when
            // present.
            _alfHandler.SetValue<string>("Country", JsonConvert.SerializeObject(Country));
            if(Country.RegionCode != null)
                _alfHandler.SetValue<int>("regionCode", Country.RegionCode.Value);
            if (Country.CountryCode != null)
                _alfHandler.SetValue<int>("countryId", Country.CountryCode.Value);
            _alfHandler.SetValue<string>("drivingSide", Country.DrivingSide);
            _alfHandler.SetValue<string>("installation_area", Country.IsoCountryCode);
        }

        private void GetVehicleTypes()
        {
            // Looks up the vehicle-type request and reads its reply; only an OK status replaces
            // the empty list.
            var requestWrapper = DataLayer.WebServiceRequest.WebRequestsDict[AlvoMex.DataRequest_e.eData_VehicleTypes];
            var status = requestWrapper.GetReply(out Newtonsoft.Json.Linq.JToken pMsgData);

            if (status == AlvoMex.RequestStatus_e.eData_Ok)
            {
                _vehicleTypes = pMsgData.ToObject<List<VehicleTypeModel>>();
            }
        }

        public bool CanBurn()
        {
            // Ready only when type, class, weight, articulation and country are all valid.
            return VehicleTypeValid && VehicleClassValid && VehicleWeightValid && IsArticulatedValid && CountryValid;
        }
    }
}
