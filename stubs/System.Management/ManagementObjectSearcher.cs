// Stand-in for WMI's System.Management (Mono's throws NotImplementedException).
// Answers the one query LAUS.getWinID makes, "SELECT * FROM Win32_PhysicalMedia",
// with one ManagementObject per disk whose serial Linux shows under /sys/block.
using System.Collections.Generic;
using System.IO;

namespace System.Management
{
    internal class ManagementObjectSearcher
    {
        private readonly string query;

        public ManagementObjectSearcher(string queryString)
        {
            query = queryString;
        }

        public List<ManagementObject> Get()
        {
            // Any other query throws here, unlike System.Management, which runs any WQL query.
            if (query != "SELECT * FROM Win32_PhysicalMedia")
                throw new NotSupportedException(query);
            var disks = new List<ManagementObject>();
            foreach (string disk in Directory.GetDirectories("/sys/block"))
            {
                foreach (string file in new[] { Path.Combine(disk, "serial"), Path.Combine(disk, "device", "serial") })
                {
                    string serial = File.Exists(file) ? File.ReadAllText(file).Trim() : "";
                    if (serial != "")
                    {
                        disks.Add(new ManagementObject(serial));
                        break;
                    }
                }
            }
            return disks;
        }
    }

    internal class ManagementObject
    {
        private readonly string serialNumber;

        public ManagementObject(string serial)
        {
            serialNumber = serial;
        }

        public object this[string propertyName]
        {
            // An unknown name gives null here, unlike System.Management, which throws
            // ManagementException.
            get { return propertyName == "SerialNumber" ? serialNumber : null; }
        }
    }
}
