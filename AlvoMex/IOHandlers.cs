/*
 * Keeps two singleton settings objects backed by JSON files under the common application data
 * folder. IC_Configs is read from Configs.json. Whenever Language, SiteID or UserUnits is
 * assigned, it writes the whole shared instance back to that file. IC_MEConfigs is read once from
 * MEConfigs.json and exposes its values read-only, falling back to built-in defaults when the file
 * is absent.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using System.IO;

namespace AlvoMex
{
    public class IC_Configs
    {
        private static IC_Configs _IC_Configs;

        public IC_Configs()
        {

        }

        public static IC_Configs Instance
        {
            get
            {

                // While Configs.json is missing, each access builds a new instance with Language
                // en-US and replaces the cached one. Once the file exists, a cached instance is
                // reused, and the file is read only when nothing is cached.
                if (!File.Exists(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Pelritec\\InstallationCenter", "Configs.json")))
                {
                    _IC_Configs = new IC_Configs()
                    {
                        Language = "en-US"
                    };
                }

                if (_IC_Configs == null)
                {
                    _IC_Configs = JsonConvert.DeserializeObject<IC_Configs>(File.ReadAllText(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Pelritec\\InstallationCenter", "Configs.json")));
                }
                return _IC_Configs;
            }
        }

        private string _language = "en-US";
        public string Language
        {
            get
            {
                return _language;
            }
            set
            {
                _language = value;
                SaveConfig();
            }
        }

        private Guid _siteID = Guid.Empty;
        public Guid SiteID
        {
            get
            {
                return _siteID;
            }
            set
            {
                _siteID = value;
                SaveConfig();
            }
        }

        private List<userUnits> _userUnits = new List<userUnits>();
        /// <summary>
        /// Only assigning a new list saves. Adding to or removing from the returned list changes
        /// memory alone until some setter runs.
        /// </summary>
        public List<userUnits> UserUnits
        {
            get
            {
                return _userUnits;
            }
            set
            {
                _userUnits = value;
                SaveConfig();
            }
        }

        #region Private Methods
        private void SaveConfig()
        {
            // Serializes the shared instance in _IC_Configs, which is not necessarily the one
            // whose setter ran. The null check keeps setters from writing while Json.NET fills a
            // fresh instance on the first load, because _IC_Configs is assigned only after
            // deserialization returns.
            if (_IC_Configs != null)
            {
                File.WriteAllText(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Pelritec\\InstallationCenter", "Configs.json"), JsonConvert.SerializeObject(_IC_Configs));
            }
        }

        #endregion

    }

    public class IC_MEConfigs
    {
        private static IC_MEConfigs _IC_MEConfig;

        private IC_MEConfigs()
        {
        }

        public static IC_MEConfigs Instance
        {
            get
            {
                // The file is read only while nothing is cached. After the first access, even one
                // that fell back to defaults, later changes to the file are not picked up.
                if (_IC_MEConfig == null && File.Exists(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Pelritec\\InstallationCenter", "MEConfigs.json")))
                {
                    _IC_MEConfig = JsonConvert.DeserializeObject<IC_MEConfigs>(File.ReadAllText(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Pelritec\\InstallationCenter", "MEConfigs.json")));
                }
                else if (_IC_MEConfig == null)
                {
                    _IC_MEConfig = new IC_MEConfigs();
                }
                return _IC_MEConfig;
            }
        }

        /// <summary>
        /// The properties cannot be set from outside, so the values come from the file or from
        /// these defaults.
        /// </summary>
        private List<ServerData> _servers = new List<ServerData>();
        /// <summary>
        /// Get-only, so on load Json.NET adds the file's entries into this existing list. When the
        /// file is missing, the list stays empty.
        /// </summary>
        public List<ServerData> Servers { get { return _servers; } }

        private List<string> _allowedBaseUrls = new List<string>();
        public List<string> AllowedBaseUrls { get { return _allowedBaseUrls; } }

        private List<string> _apns = new List<string>();
        public List<string> Apns { get { return _apns; } }

        private bool _keepReport = false;
        /// <summary>
        /// JsonProperty lets Json.NET use the private setter when loading.
        /// </summary>
        [JsonProperty]
        public bool KeepReport { get { return _keepReport; } private set { _keepReport = value; } }

        private bool _tacOnly = false;
        [JsonProperty]
        public bool TacOnly { get { return _tacOnly; } private set { _tacOnly = value; } }

        /// <summary>
        /// Stays 0.08 unless MEConfigs.json supplies a value.
        /// </summary>
        private double _allowedPercentFromCenter = 0.08;
        [JsonProperty]
        public double AllowedPercentFromCenter { get { return _allowedPercentFromCenter; } private set { _allowedPercentFromCenter = value; } }
    }
}
