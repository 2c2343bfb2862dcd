/*
 * Collects this machine's name, the MAC address of the first qualifying network interface, the
 * first processor ID, the system disk serial number and the OS caption with version, using WMI and
 * the network interface API. The values are read once, in the private constructor, and held in a
 * lazily created single instance that report constructors read for their computer details.
 * Exceptions from the processor and disk queries are not caught here, so they escape from the
 * first Instance access.
 */
using System;
using System.Management;
using System.Net.NetworkInformation;
using System.Text.RegularExpressions;

namespace IxteVos
{
    /// <summary>
    /// GetComputerDetails
    /// </summary>
    public class ComputerDetails
    {
        public string ComputerName { private set; get; }

        public string MacAddress { private set; get; }

        public string CpuSn { private set; get; }

        public string HdSn { private set; get; }
        public string OsVersion { get; private set; }

        private ComputerDetails()
        {
            ComputerName = this.getComputerName();
            MacAddress = this.getMACAddress();
            HdSn = this.getHDDSN();
            CpuSn = this.getCPUSN();
            OsVersion = this.getOsVersion();
        }

        private static ComputerDetails _instance;

        public static ComputerDetails Instance
        {
            get
            {
                // Created on first access and reused afterwards.
                if (_instance == null)
                {
                    _instance = new ComputerDetails();
                }
                return _instance;
            }
        }

        private string getComputerName()
        {
            return System.Environment.MachineName;
        }

        private string getMACAddress()
        {
            string macAddress = string.Empty;
            foreach (NetworkInterface nic in NetworkInterface.GetAllNetworkInterfaces())
            {
                // Skips interfaces that are down, loopback or tunnel, or that use an automatic
                // private (169.254.x.x) IPv4 address. The first remaining interface wins, and an
                // empty string is returned if none qualifies.
                if (nic.OperationalStatus != OperationalStatus.Up || nic.NetworkInterfaceType == NetworkInterfaceType.Loopback || nic.NetworkInterfaceType == NetworkInterfaceType.Tunnel || nic.GetIPProperties().GetIPv4Properties().IsAutomaticPrivateAddressingActive)
                {
                    continue;
                }

                // PhysicalAddress.ToString gives 12 hex digits with no separators, e.g.
                // 001A2B3C4D5E, which this pattern turns into 00:1A:2B:3C:4D:5E.
                string aPattern = @"(.{2})(.{2})(.{2})(.{2})(.{2})(.{2})";
                string aReplace = "$1:$2:$3:$4:$5:$6";
                macAddress = Regex.Replace(nic.GetPhysicalAddress().ToString(), aPattern, aReplace);
                break;
            }
            return macAddress;
        }

        private string getCPUSN()
        {
            string cpuId = string.Empty;
            ManagementClass mc = new ManagementClass("win32_processor");
            ManagementObjectCollection moc = mc.GetInstances();
            foreach (ManagementObject mo in moc)
            {
                // Only the first processor instance is read.
                cpuId = mo.Properties["processorID"].Value.ToString();
                break;
            }
            return cpuId;
        }

        public string getHDDSN()
        {
            ManagementObjectSearcher query = new ManagementObjectSearcher("Select * from Win32_OperatingSystem");
            ManagementObjectCollection queryCollection = query.Get();
            string caption = "";
            string driveNumber = "";
            foreach (ManagementObject mo in queryCollection)
            {
                // Name has the form caption|Windows folder|device path, e.g.
                // ...|C:\WINDOWS|\Device\Harddisk0\Partition2; the value from the last OS instance
                // is kept.
                caption = mo["Name"].ToString();
            }

            
            // Adding the length of "Harddisk" lands on the character right after it. Only one
            // character is read, so the index comes out as 0 to 9; Harddisk0 gives 0.
            int startingSubStringNoPos = caption.IndexOf("Harddisk") + 8;
            int currentDriveNumber = Convert.ToInt16(caption.Substring(startingSubStringNoPos, 1));

            query = new ManagementObjectSearcher("SELECT * FROM Win32_DiskDrive WHERE Index=" + currentDriveNumber);
            foreach (ManagementObject disk in query.Get())
            {
                // Reads the serial from the related physical-media entries. If there are several,
                // the last one wins; if there are none, the result stays an empty string.
                foreach (ManagementObject tp in disk.GetRelated("Win32_PhysicalMedia"))
                {
                    driveNumber = tp["SerialNumber"].ToString();
                }
            }

            return driveNumber;
        }

        public string getOsVersion()
        {
            // Builds the Caption, a space and the Version from the first row that yields both. Any
            // failure leaves an empty string.
            ManagementObjectSearcher query = new ManagementObjectSearcher("SELECT Caption, Version FROM Win32_OperatingSystem");
            string os = "";
            try
            {
                foreach (var queryObj in query.Get())
                {
                    try
                    {
                        os = queryObj["Caption"].ToString() + " " + queryObj["Version"].ToString();
                        break;
                    }
                    catch
                    {

                    }
                }
            }
            catch
            {

            }
            return os;
        }
    }
}
