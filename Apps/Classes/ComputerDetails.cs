/*
 * Collects facts that identify the local machine: its name, a network adapter's MAC address, the
 * boot disk's serial, the processor ID and the OS caption and version. All of them are read once,
 * in the private constructor, when Instance is first used, and are then served from read-only
 * properties. The values come from the environment, from the network interface list and from WMI
 * queries. Later hardware or network changes are not picked up.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Management;
using System.Net.NetworkInformation;
using System.Text.RegularExpressions;
using TapiLan = TAPILAN.Structs;


namespace Apps.Classes
{
    public class ComputerDetails
    {
        private static ComputerDetails _instance = null;

        /// <summary>
        /// An exception from any of these calls leaves _instance null, so the next Instance access
        /// runs the constructor again.
        /// </summary>
        private ComputerDetails()
        {
            ComputerName = getComputerName();
            MacAddress = getMACAddress();
            HdSn = getHDDSN();
            CpuSn = getCPUSN();
            OsVersion = getOsVersion();
        }

        public static ComputerDetails Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new ComputerDetails();
                }
                return _instance;
            }
        }

        private string getComputerName()
        {
            return Environment.MachineName;
        }

        private string getMACAddress()
        {
            string macAddress = string.Empty;
            foreach (NetworkInterface nic in NetworkInterface.GetAllNetworkInterfaces())
            {
                // Skips adapters that are down or loopback, and also tunnel adapters; the first
                // adapter left wins, and the result is empty if none qualifies.
                if (!(nic.OperationalStatus == OperationalStatus.Up  && nic.NetworkInterfaceType != NetworkInterfaceType.Loopback) ||
                    nic.NetworkInterfaceType == NetworkInterfaceType.Tunnel                                // VPN Adapter
                    )
                    continue;
                // Groups the twelve hex digits in pairs, so "001A2B3C4D5E" becomes
                // "00:1A:2B:3C:4D:5E".
                string pattern = @"(.{2})(.{2})(.{2})(.{2})(.{2})(.{2})"; //regex pattern
                string replacement = "$1:$2:$3:$4:$5:$6";                 //regex replacement
                macAddress = Regex.Replace(nic.GetPhysicalAddress().ToString(), pattern, replacement);
                break;
            }
            return macAddress;
        }

        private string getCPUSN()
        {
            string cpuInfo = string.Empty;
            ManagementClass mc = new ManagementClass("win32_processor");
            ManagementObjectCollection moc = mc.GetInstances();
            foreach (ManagementObject mo in moc)
            {
                // Only the first processor instance is read.
                cpuInfo = mo.Properties["processorID"].Value.ToString();
                break;
            }
            return cpuInfo;
        }

        public string getHDDSN()
        {
            ManagementObjectSearcher mos = new ManagementObjectSearcher("Select * from Win32_OperatingSystem");
            string drvname = "";
            string sn = "";
            foreach (ManagementObject mo in mos.Get())
            {
                // If several rows come back, the last Name wins; its text carries the boot device
                // path, such as "\Device\Harddisk0\Partition2".
                drvname = mo["Name"].ToString();
            }

            // Adding 8, the length of "Harddisk", lands on the first digit after it, and only that
            // one digit is parsed; for "Harddisk0" this gives disk index 0.
            int i = drvname.IndexOf("Harddisk") + 8;
            var tmp = Convert.ToInt16(drvname.Substring(i, 1));

            mos = new ManagementObjectSearcher("SELECT * FROM Win32_DiskDrive WHERE Index=" + tmp);

            foreach (ManagementObject mo in mos.Get())
            {
                // The serial comes from the physical media linked to the matched drive; with
                // several links, the last one wins.
                foreach (ManagementObject mosdisk in mo.GetRelated("Win32_PhysicalMedia"))
                {
                    sn = mosdisk.Properties["SerialNumber"].Value.ToString();
                }
            }

            return sn;
        }

        public string getOsVersion()
        {
            // Any query or property error is swallowed, so the result is an empty string rather
            // than an exception; otherwise it is the caption, a space, then the version.
            ManagementObjectSearcher searcher = new ManagementObjectSearcher(
               "SELECT Caption, Version FROM Win32_OperatingSystem");
            string ostmp = "";
            try
            {
                foreach (ManagementBaseObject os in searcher.Get())
                {
                    try
                    {
                        ostmp = os["Caption"].ToString() + " " + os["Version"].ToString();
                        break;
                    }
                    catch { }
                }
            }
            catch { }
            return ostmp;
        }

        /// <summary>
        /// These are set only by the constructor.
        /// </summary>
        public string ComputerName { get; private set; }
        public string MacAddress { get; private set; }
        public string CpuSn { get; private set; }
        public string HdSn { get; private set; }
        public string OsVersion { get; private set; }

       
    }
}
