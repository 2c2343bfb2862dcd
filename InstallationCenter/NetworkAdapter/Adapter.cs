/*
 * Reads the PowerShell networking state of one network adapter, checks it against a set of wanted
 * settings and, in fix mode, applies them after saving a JSON backup that Restore can later
 * replay. LoadData must run before ProcessData, because ProcessData reads the PSObject collections
 * that LoadData fills. Every cmdlet goes through RunPSCommand, which runs it in a new PowerShell
 * instance on a thread-pool thread and then raises the static ProgressChangedEvent with a
 * percentage chosen by the caller. ProcessData reaches RunPSCommand through RunPSCommandAndLog,
 * which also builds the log text and sets the shared _changes flag.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Management.Automation;
using System.Threading.Tasks;

namespace InstallationCenter.NetworkAdapter
{
    public class Adapter
    {
        /// <summary>
        /// Static, so one subscriber hears progress from every instance and from Restore; it is
        /// raised from thread-pool threads, so UI handlers must marshal to their own thread.
        /// </summary>
        public static event ProgressChangedEventHandler ProgressChangedEvent = null;
        /// <summary>
        /// Set by RunPSCommandAndLog on every call, in verify mode too, and returned by
        /// ProcessData, so true means at least one setting differed.
        /// </summary>
        private bool _changes = false;

        public string Name { get; set; }
        public string PermanentAddress { get; set; }
        /// <summary>
        /// These cmdlet results stay null until LoadData fills them, and Restore takes them from a
        /// deserialized backup instead.
        /// </summary>
        public Collection<PSObject> AdvancedProperties { get; set; } = null;
        public PSObject PowerManagement { get; set; } = null;
        public Collection<PSObject> Bindings { get; set; } = null;
        public Collection<PSObject> IPAddresses { get; set; } = null;
        public PSObject NetIPInterface { get; set; } = null;
        public PSObject DnsClientServerAddress { get; set; } = null;
        public Collection<PSObject> NetRoutes { get; set; } = null;
        public override string ToString()
        {
            return $"{Name} ({PermanentAddress})";
        }
        public Adapter(string name, string permanentAddress)
        {
            Name = name;
            PermanentAddress = permanentAddress;
        }

        /// <summary>
        /// Queries each group of settings in turn, reporting 0 and then 15, 30, 45, 60, 75, 90 and
        /// 100 percent as each cmdlet finishes.
        /// </summary>
        public async Task LoadData()
        {
            ProgressChangedEvent?.Invoke(this, new ProgressChangedEventArgs(0, null));

            AdvancedProperties = await RunPSCommand(15,"Get-NetAdapterAdvancedProperty", AddParameter("Name", Name));
            // Only the first returned object is kept, and the null-conditional leaves the property
            // null if the cmdlet returned no collection.
            PowerManagement = (await RunPSCommand(30,"Get-NetAdapterPowerManagement", AddParameter("Name", Name)))?.FirstOrDefault();
            Bindings = await RunPSCommand(45,"Get-NetAdapterBinding", AddParameter("Name", Name));
            IPAddresses = await RunPSCommand(60,"Get-NetIPAddress", AddParameter("InterfaceAlias", Name), AddParameter("AddressFamily", "IPv4"));
            NetRoutes = await RunPSCommand(75, "Get-NetRoute", AddParameter("InterfaceAlias", Name),AddParameter("DestinationPrefix", "0.0.0.0/0"));
            NetIPInterface = (await RunPSCommand(90, "Get-NetIPInterface", AddParameter("InterfaceAlias", Name), AddParameter("AddressFamily", "IPv4")))?.FirstOrDefault();
            DnsClientServerAddress = (await RunPSCommand(100, "Get-DnsClientServerAddress", AddParameter("InterfaceAlias", Name), AddParameter("AddressFamily", "IPv4")))?.FirstOrDefault();
        }

        /// <summary>
        /// In verify mode no cmdlet runs: each difference is only written to the log with the word
        /// Failed, and the return value says whether any differed.
        /// </summary>
        public async Task<bool> ProcessData(bool fixMode)
        {
            string log = "\n\n************* " + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + (fixMode ? " Fix" : " Verify") + " Data **************\n";
            bool change = false;
            // Cleared here because each earlier run leaves it set; RunPSCommandAndLog sets it
            // again for every difference found in this run.
            _changes = false;
            // The backup is taken before any PSObject is changed below, so it holds the values as
            // loaded.
            if (fixMode)
                BackupData();

            //TURN OFF COMPUTER TO DEVICE
            if (PowerManagement != null && PowerManagement.Members["AllowComputerToTurnOffDevice"].Value?.ToString() != "1")
            {
                if (fixMode)
                    PowerManagement.Members["AllowComputerToTurnOffDevice"].Value = 1;
                // In fix mode the PSObject was just updated and is passed back whole as
                // InputObject, so only the listed member is written to the log.
                log += await RunPSCommandAndLog(15,fixMode, "Set-NetAdapterPowerManagement", new string[] { "AllowComputerToTurnOffDevice" }, AddParameter("InputObject", PowerManagement));
            }

            //ENABLE SELECT BINDING
            foreach (PSObject psObj in Bindings)
            {
                string currVal = psObj.Members["Enabled"].Value?.ToString();
                // The three named components must be enabled and every other binding disabled;
                // change becomes true if any binding differs, and one Set-NetAdapterBinding call
                // then sends the whole collection.
                if (psObj.Members["ComponentID"].Value.ToString() == "ms_msclient" || psObj.Members["ComponentID"].Value.ToString() == "ms_tcpip" || psObj.Members["ComponentID"].Value.ToString() == "ms_tcpip6")
                {
                    if (currVal != true.ToString())
                        change = true;
                    if (fixMode)
                        psObj.Members["Enabled"].Value = true;
                }
                else
                {
                    if (currVal != false.ToString())
                        change = true;
                    if (fixMode)
                        psObj.Members["Enabled"].Value = false;
                }
            }
            if (change)
                log += await RunPSCommandAndLog(30,fixMode, "Set-NetAdapterBinding", new string[] { "ComponentID", "Enabled" }, AddParameter("InputObject", Bindings));

            // When any IPv4 address has SuffixOrigin 1, all IPv4 addresses on the interface are
            // removed, not only the matching ones.
            if (IPAddresses != null && IPAddresses.Any(x => x.Properties["SuffixOrigin"].Value.ToString() == "1"))
            {
                log += await RunPSCommandAndLog(45,fixMode, "Remove-NetIPAddress", null, AddParameter("Confirm", false), AddParameter("InterfaceAlias", Name), AddParameter("AddressFamily", "IPv4"));
            }

            //SET TO DHCP            
            if (NetIPInterface != null && NetIPInterface.Properties["Dhcp"].Value?.ToString() != "1")
            {
                log += await RunPSCommandAndLog(60,fixMode, "Set-NetIPInterface", null, AddParameter("InterfaceAlias", Name), AddParameter("Dhcp", "Enabled"));
            }

            //REMOVE ROUTE
            if (NetRoutes != null && NetRoutes.Count > 0)
            {
                // Any loaded default route counts as a difference and all IPv4 routes on the
                // interface are removed.
                log += await RunPSCommandAndLog(75,fixMode, "Remove-NetRoute", null, AddParameter("Confirm", false), AddParameter("InterfaceAlias", Name), AddParameter("AddressFamily", "IPv4"));
            }

            //SET TO AUTO DNS            
            if (DnsClientServerAddress != null && DnsClientServerAddress.Properties["ServerAddresses"].Value != null && ((string[])DnsClientServerAddress.Properties["ServerAddresses"].Value).Length > 0)
            {
                // Any configured DNS server counts as a difference; ResetServerAddresses with no
                // value clears the list.
                log += await RunPSCommandAndLog(90, fixMode, "Set-DnsClientServerAddress", null, AddParameter("InterfaceAlias", Name), AddParameter("ResetServerAddresses", null));
            }

            //SET TO ADAPTERS PROPERTIES VALUE
            List<AdapterProperty> properties = GetAdapterProperties();

            // Reused from the bindings step; it now tracks only advanced-property differences,
            // which go out in one batched call.
            change = false;
            foreach (PSObject psObj in AdvancedProperties)
            {
                string displayName = psObj.Properties["DisplayName"].Value.ToString();
                string registryKeyword = psObj.Properties["RegistryKeyword"].Value.ToString();
                // A rule matches when its Name equals the registry keyword or its Desc equals the
                // display name, and the first match wins.
                AdapterProperty prop = properties.FirstOrDefault(x => x.Name == registryKeyword || x.Desc == displayName);
                if (prop != null)
                {
                    string value = prop.Value;
                    // Uses the numeric minimum if the driver gives one, else the first valid
                    // display value; the maximum below takes the numeric maximum or the last
                    // value, so with no numeric range and valid values Off and On, max resolves to
                    // On.
                    string minVal = psObj.Members["NumericParameterMinValue"].Value != null ? psObj.Members["NumericParameterMinValue"].Value.ToString() : psObj.Members["ValidDisplayValues"].Value != null ? ((string[])psObj.Members["ValidDisplayValues"].Value).FirstOrDefault() : null;
                    string maxVal = psObj.Members["NumericParameterMaxValue"].Value != null ? psObj.Members["NumericParameterMaxValue"].Value.ToString() : psObj.Members["ValidDisplayValues"].Value != null ? ((string[])psObj.Members["ValidDisplayValues"].Value).LastOrDefault() : null;
                    // A min or max rule that can't be resolved is skipped for this property and
                    // does not count as a difference.
                    if ((minVal == null || maxVal == null) && (value == "max" || value == "min"))
                    {
                        Console.WriteLine("Error, cannot get min or max for " + prop.Desc);
                        continue;
                    }


                    string currVal = (string)psObj.Members["DisplayValue"].Value;
                    // The words min, max and Null are keywords; any other rule value is compared
                    // as literal display text.
                    string propVal = value == "min" ? minVal : value == "max" ? maxVal : value == "Null" ? null : value;
                    if (currVal != propVal)
                        change = true;
                    if (fixMode)
                        psObj.Members["DisplayValue"].Value = propVal;
                }
            }
            if (change)
                log += await RunPSCommandAndLog(100, fixMode, "Set-NetAdapterAdvancedProperty", new string[] { "DisplayName", "DisplayValue" }, AddParameter("InputObject", AdvancedProperties));

            // This line is added only when no RunPSCommandAndLog call ran in this run.
            if (!_changes)
                log += fixMode ? "Complete without changes" : "Verified";
            // Each run appends its block to FixAdapter.log beside the executable, so the log keeps
            // growing.
            File.AppendAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "FixAdapter.log"), log);

            return _changes;
        }

        private void BackupData()
        {
            // Backups go to a fixed folder under the common application-data directory, which
            // SelectAdapter lists by permanent address.
            string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Pelritec", "InstallationCenter", "Adapters");
            string json = JsonConvert.SerializeObject(this);

            if (!Directory.Exists(path))
                Directory.CreateDirectory(path);
            // The permanent address sits between underscores in the file name, which is what
            // SelectAdapter matches on.
            File.WriteAllText(Path.Combine(path, "Adapter_" + this.PermanentAddress + "_" + this.Name + "_" + DateTime.Now.ToString("yyyy-MM-dd-HH-mm-ss") + ".json"), json);
        }

        /// <summary>
        /// Finds the live adapter with the saved permanent address and replays the saved settings
        /// onto it; throws if no such adapter is present.
        /// </summary>
        public static async Task Restore(string file)
        {
            int perc = 0;
            ProgressChangedEvent?.Invoke(null, new ProgressChangedEventArgs(0, null));
            string json = File.ReadAllText(file);
            Adapter adapter = Newtonsoft.Json.JsonConvert.DeserializeObject<Adapter>(json);

            PSObject psObjAdapter = (await RunPSCommand(perc += 5, "Get-NetAdapter")).Where(x => x.Properties["PermanentAddress"].Value.ToString() == adapter.PermanentAddress).FirstOrDefault();
            if (psObjAdapter == null)
                throw new Exception("The adapter is not exist");
            string currentName = psObjAdapter.Properties["Name"].Value.ToString();

            // Counts the remaining progress steps: seven fixed calls, two renames, one per saved
            // address when static, one per saved route and one for DNS servers; for example, seven
            // calls after the first 5 percent give a step of 95 / 7 = 13, ending at 96 before the
            // final 100.
            int calls = 7;
            if (currentName != adapter.Name)
                calls += 2;
            if (Convert.ToInt32(adapter.NetIPInterface.Properties["Dhcp"].Value) == 0)
                calls += adapter.IPAddresses.Count;
            calls += adapter.NetRoutes.Count;
            if (((string[])adapter.DnsClientServerAddress.Properties["ServerAddresses"].Value).Length > 0)
                calls++;

            int inc = (100 - perc) / calls;
            // The live adapter takes the saved name first because the following commands address
            // the interface by adapter.Name as InterfaceAlias.
            if (currentName != adapter.Name)
                await RunPSCommand(perc += inc, "Rename-NetAdapter", AddParameter("Name", currentName), AddParameter("NewName", adapter.Name));

            //Properties
            foreach (PSObject psObj in adapter.AdvancedProperties)
                psObj.Members["DisplayValue"].Value = psObj.Members["DisplayValue"].Value;
            await RunPSCommand(perc += inc, "Set-NetAdapterAdvancedProperty", AddParameter("InputObject", adapter.AdvancedProperties));

            await RunPSCommand(perc += inc, "Set-NetAdapterPowerManagement", AddParameter("InputObject", adapter.PowerManagement));
            await RunPSCommand(perc += inc, "Set-NetAdapterBinding", AddParameter("InputObject", adapter.Bindings));


            // Existing IPv4 addresses and routes are removed so that the saved ones can be
            // recreated below.
            await RunPSCommand(perc += inc, "Remove-NetIPAddress", AddParameter("Confirm",false), AddParameter("InterfaceAlias", adapter.Name), AddParameter("AddressFamily", "IPv4"));
            await RunPSCommand(perc += inc, "Remove-NetRoute", AddParameter("Confirm", false), AddParameter("InterfaceAlias", adapter.Name), AddParameter("AddressFamily", "IPv4"));

            await RunPSCommand(perc += inc, "Set-NetIPInterface", AddParameter("InputObject", adapter.NetIPInterface));
            // DNS is reset first, and saved servers are set again after the addresses and routes.
            await RunPSCommand(perc += inc, "Set-DnsClientServerAddress", AddParameter("InterfaceAlias", adapter.Name), AddParameter("ResetServerAddresses", null));


            // Saved addresses are recreated only when the backup shows Dhcp as 0, walking the list
            // from its last entry to its first.
            if (Convert.ToInt32(adapter.NetIPInterface.Properties["Dhcp"].Value) == 0)
            {
                for (int i = adapter.IPAddresses.Count - 1; i >= 0; i--)
                {
                    PSObject psObj = adapter.IPAddresses[i];
                    await RunPSCommand(perc += inc, "New-NetIPAddress",
                        AddParameter("IPAddress", psObj.Members["IPAddress"].Value),
                        AddParameter("InterfaceAlias", adapter.Name),
                        AddParameter("AddressFamily", psObj.Members["AddressFamily"].Value),
                        AddParameter("Type", psObj.Members["Type"].Value),
                        AddParameter("PrefixLength", psObj.Members["PrefixLength"].Value),
                        AddParameter("ValidLifetime", psObj.Members["ValidLifetime"].Value),
                        AddParameter("PreferredLifetime", psObj.Members["PreferredLifetime"].Value),
                        AddParameter("SkipAsSource", psObj.Members["SkipAsSource"].Value)
                    );
                }
            }

            for (int i = adapter.NetRoutes.Count - 1; i >= 0; i--)
            {
                PSObject psObj = adapter.NetRoutes[i];
                if (psObj.Members["NextHop"].Value.ToString() == "0.0.0.0")
                    continue;
                await RunPSCommand(perc += inc, "New-NetRoute",
                    AddParameter("InterfaceAlias", adapter.Name),
                    AddParameter("DestinationPrefix", psObj.Members["DestinationPrefix"].Value),
                    AddParameter("AddressFamily", psObj.Members["AddressFamily"].Value),
                    AddParameter("NextHop", psObj.Members["NextHop"].Value),
                    AddParameter("RouteMetric", psObj.Members["RouteMetric"].Value),
                    AddParameter("ValidLifetime", psObj.Members["ValidLifetime"].Value),
                    AddParameter("PreferredLifetime", psObj.Members["PreferredLifetime"].Value)
                );
            }

            if (((string[])adapter.DnsClientServerAddress.Properties["ServerAddresses"].Value).Length > 0)
                await RunPSCommand(perc += inc, "Set-DnsClientServerAddress", AddParameter("InputObject", adapter.DnsClientServerAddress), AddParameter("ServerAddresses", adapter.DnsClientServerAddress.Properties["ServerAddresses"].Value));

            // At the end the adapter is renamed back to the name it had when Restore started.
            if (currentName != adapter.Name)
                await RunPSCommand(perc += inc, "Rename-NetAdapter", AddParameter("Name", adapter.Name), AddParameter("NewName", currentName));

            ProgressChangedEvent?.Invoke(null, new ProgressChangedEventArgs(100, null));
        }

        /// <summary>
        /// Reads the rule list from AdapterProperties.json beside the executable on each call.
        /// </summary>
        private List<AdapterProperty> GetAdapterProperties()
        {
            string json = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "AdapterProperties.json"));
            List<AdapterProperty> pr = JsonConvert.DeserializeObject<List<AdapterProperty>>(json);
            return pr;
        }
        private static KeyValuePair<string, object> AddParameter(string key, object val)
        {
            return new KeyValuePair<string, object>(key, val);
        }

        /// <summary>
        /// Builds a log entry for one cmdlet and runs it only in fix mode; inputObjMembers names
        /// the PSObject members to print for an InputObject parameter and is read only for that
        /// parameter.
        /// </summary>
        private async Task<string> RunPSCommandAndLog(int perc, bool fixMode, string command, string[] inputObjMembers, params KeyValuePair<string, object>[] parameters)
        {
            string log = command + (fixMode ? "" : " Failed") + "\n";
            foreach (KeyValuePair<string, object> kvp in parameters)
            {
                if (kvp.Key == "InputObject")
                {
                    // A collection is logged one object per line and a single PSObject on one
                    // line, each as a comma-separated list of member = value.
                    if (kvp.Value.GetType() == typeof(Collection<PSObject>))
                    {
                        foreach (PSObject psObj in (Collection<PSObject>)kvp.Value)
                        {
                            log += "   InputObject : ";
                            foreach (string member in inputObjMembers)
                                log += member + " = " + psObj.Members[member].Value?.ToString() + (member != inputObjMembers.Last() ? ", " : "\n");
                        }
                    }
                    else
                    {
                        log += "   InputObject : ";
                        foreach (string member in inputObjMembers)
                            log += member + " = " + ((PSObject)kvp.Value).Members[member].Value?.ToString() + (member != inputObjMembers.Last() ? ", " : "\n");
                    }
                }
                else
                    log += "   " + kvp.Key + " : " + kvp.Value?.ToString() + "\n";
            }

            if (fixMode)
                await RunPSCommand(perc, command, parameters);
            // Set even when nothing runs, so a verify pass still reports that a difference was
            // found.
            _changes = true;

            return log;
        }
        /// <summary>
        /// Runs one cmdlet with the given named parameters in a new PowerShell instance on a
        /// thread-pool thread, reports perc when it returns, and gives back its output objects.
        /// </summary>
        private static async Task<Collection<PSObject>> RunPSCommand(int perc, string command, params KeyValuePair<string, object>[] parameters)
        {
            return await Task.Run(() =>
            {
                //Prepare Powershell
                PowerShell PowerShellInstance = PowerShell.Create().AddCommand(command);
                foreach (KeyValuePair<string, object> x in parameters)
                {
                    PowerShellInstance.AddParameter(x.Key, x.Value);
                }

                //Run the command
                var res = PowerShellInstance.Invoke();
                // Progress is reported after Invoke returns, so a percentage means that step has
                // finished.
                ProgressChangedEvent?.Invoke(null, new ProgressChangedEventArgs(perc, null));

                return res;
            });
        }
    }
}
