/*
 * Client for a licensing web service, plus helpers for the registry and a machine ID. Each network
 * method posts form-encoded fields, always including the product name, to a PHP endpoint over
 * plain HTTP. It reads the whole reply and converts it to the method's return type. Any exception
 * yields a fallback value ("", false, 0 or "ERROR") and sets the static offline flag, while a
 * readable reply clears it. A registered serial is stored under
 * HKEY_LOCAL_MACHINE\SOFTWARE\jaltelin\<product> and checked locally by checkSerialFormat before
 * it is sent.
 */
using Microsoft.Win32;
using System;
using System.IO;
using System.Management;
using System.Net;
using System.Security.Principal;
using System.Text;
using System.Windows.Forms;

namespace LicenseAndUpdateServices
{
    public class LAUS
    {
        private string server;
        private string product;

        /// <summary>
        /// Static and shared by all instances, so it reflects the outcome of the most recent
        /// network call made through any LAUS object.
        /// </summary>
        private static Boolean offline = false;

        public static bool IsOffline
        {
            get
            {
                return offline;
            }
        }
        public LAUS(string productName = "AtmoX", string serverURL = "laus.vendor.example")
        {
            this.server = serverURL;
            this.product = productName;
        }

        /// <summary>
        /// Returns the reply text exactly as received, without trimming, or "" on any failure.
        /// </summary>
        public string getNewestVersion()
        {
            try
            {
                //Erzeugen eines HTTP Posts für PHP Abruf
                HttpWebRequest request = WebRequest.CreateHttp("http://" + server + "/newestVersion.php");
                request.Method = "POST";
                Stream reqStream = request.GetRequestStream();
                byte[] postArray = Encoding.UTF8.GetBytes("product=" + product);
                request.ContentType = "application/x-www-form-urlencoded";
                reqStream.Write(postArray, 0, postArray.Length);
                reqStream.Close();
                reqStream.Dispose();
                //Antwort Empfangen
                using (StreamReader read = new StreamReader(request.GetResponse().GetResponseStream()))
                {
                    offline = false;
                    return read.ReadToEnd();
                }
            }
            catch
            {
                offline = true;
                return "";
            }
        }
        /// <summary>
        /// Same request shape as getNewestVersion, sent to a different endpoint; returns "" on
        /// failure.
        /// </summary>
        public string getDownloadURL()
        {
            try
            {
                //Erzeugen eines HTTP Posts für PHP Abruf
                HttpWebRequest request = WebRequest.CreateHttp("http://" + server + "/getdownloadurl.php");
                request.Method = "POST";
                Stream reqStream = request.GetRequestStream();
                byte[] postArray = Encoding.UTF8.GetBytes("product=" + product);
                request.ContentType = "application/x-www-form-urlencoded";
                reqStream.Write(postArray, 0, postArray.Length);
                reqStream.Close();
                reqStream.Dispose();
                //Antwort Empfangen
                using (StreamReader read = new StreamReader(request.GetResponse().GetResponseStream()))
                {
                    offline = false;
                    return read.ReadToEnd();
                }
            }
            catch
            {
                offline = true;
                return "";
            }

        }

        /// <summary>
        /// The reply must be text that bool.Parse accepts, such as "True" or "false"
        /// (case-insensitive, surrounding whitespace allowed). Any other reply throws inside the
        /// try, so it returns false and sets offline just like a network failure.
        /// </summary>
        public bool checkLicense(string serial, string winID)
        {
            try
            {
                //Erzeugen eines HTTP Posts für PHP Abruf
                WebRequest request = WebRequest.CreateHttp("http://" + server + "/checkLicense.php");
                request.Method = "POST";
                Stream reqStream = request.GetRequestStream();
                string requeststring = "product=" + product + "&serialNo=" + serial + "&winID=" + winID;
                byte[] postArray = Encoding.UTF8.GetBytes(requeststring);
                request.ContentType = "application/x-www-form-urlencoded";
                reqStream.Write(postArray, 0, postArray.Length);
                reqStream.Close();
                reqStream.Dispose();
                //Antwort Empfangen
                using (StreamReader read = new StreamReader(request.GetResponse().GetResponseStream()))
                {
                    offline = false;
                    return bool.Parse(read.ReadToEnd());
                }

            }
            catch
            {
                offline = true;
                return false;
            }
        }

        /// <summary>
        /// Returns the server's integer reply, or 0 both on network failure and when the reply is
        /// not an integer.
        /// </summary>
        public int checkTestphase(string winID)
        {
            try
            {
                //Erzeugen eines HTTP Posts für PHP Abruf
                HttpWebRequest request = (HttpWebRequest)WebRequest.CreateHttp("http://" + server + "/testingPhase.php");
                request.Method = "POST";
                Stream reqStream = request.GetRequestStream();
                string requeststring = "product=" + product + "&winID=" + winID;
                byte[] postArray = Encoding.UTF8.GetBytes(requeststring);
                request.ContentType = "application/x-www-form-urlencoded";
                reqStream.Write(postArray, 0, postArray.Length);
                reqStream.Close();
                reqStream.Dispose();
                //Antwort Empfangen
                using (StreamReader read = new StreamReader(request.GetResponse().GetResponseStream()))
                {
                    offline = false;
                    return int.Parse(read.ReadToEnd());
                }
            }
            catch (Exception)
            {
                offline = true;
                return 0;
            }


        }

        /// <summary>
        /// Same contract as checkTestphase, but against the start endpoint; Produktregistration
        /// treats any value above 0 as days remaining.
        /// </summary>
        public int registerTestphase(string winID)
        {
            try
            {
                //Erzeugen eines HTTP Posts für PHP Abruf
                HttpWebRequest request = (HttpWebRequest)WebRequest.CreateHttp("http://" + server + "/startTestPhase.php");
                request.Method = "POST";
                Stream reqStream = request.GetRequestStream();
                string requeststring = "product=" + product + "&winID=" + winID;
                byte[] postArray = Encoding.UTF8.GetBytes(requeststring);
                request.ContentType = "application/x-www-form-urlencoded";
                reqStream.Write(postArray, 0, postArray.Length);
                reqStream.Close();
                reqStream.Dispose();
                //Antwort Empfangen
                using (StreamReader read = new StreamReader(request.GetResponse().GetResponseStream()))
                {
                    offline = false;
                    return int.Parse(read.ReadToEnd());
                }
            }
            catch (Exception)
            {
                offline = true;
                return 0;
            }
        }

        /// <summary>
        /// A key that fails checkSerialFormat returns "WRONG" at once, with no request. Company and
        /// user are URL-encoded because they are free text that could contain &amp; or =.
        /// </summary>
        public string registerLicense(string serial, string winID, string company, string user)
        {
            if (!checkSerialFormat(serial))
            {
                return "WRONG";
            }
            try
            {
                //Erzeugen eines HTTP Posts für PHP Abruf
                WebRequest request = WebRequest.CreateHttp("http://" + server + "/registerLicense.php");
                request.Method = "POST";
                Stream reqStream = request.GetRequestStream();
                string requeststring = "product=" + product + "&serialNo=" + serial + "&winID=" + winID + "&company=" + WebUtility.UrlEncode(company) + "&user=" + WebUtility.UrlEncode(user);
                byte[] postArray = Encoding.UTF8.GetBytes(requeststring);
                request.ContentType = "application/x-www-form-urlencoded";
                reqStream.Write(postArray, 0, postArray.Length);
                reqStream.Close();
                reqStream.Dispose();
                //Antwort Empfangen
                using (StreamReader read = new StreamReader(request.GetResponse().GetResponseStream()))
                {
                    string retString = read.ReadToEnd();
                    // Only a reply of exactly "OK" stores the serial; the comparison is
                    // case-sensitive and untrimmed, while any other text is still passed back
                    // unchanged.
                    if (retString == "OK")
                        writeLicensetoReg(serial);
                    offline = false;
                    return retString;
                }
            }
            catch (Exception)
            {
                offline = true;
                return "ERROR";
            }

        }

        /// <summary>
        /// Opens the key for writing and creates it when missing. Registry errors are shown in a
        /// message box and not rethrown, so registerLicense still returns "OK" even if saving
        /// fails.
        /// </summary>
        private void writeLicensetoReg(string serial)
        {
            RegistryKey sub = Registry.LocalMachine.OpenSubKey("SOFTWARE\\jaltelin\\" + product, true);
            try
            {
                if (sub != null)
                {
                    sub.SetValue("Serial", serial);
                }
                else
                {
                    sub = Registry.LocalMachine.CreateSubKey("SOFTWARE\\jaltelin\\" + product);
                    sub.SetValue("Serial", serial);
                }
            }
            catch (Exception e)
            {
                MessageBox.Show(e.ToString());
            }

        }

        /// <summary>
        /// Returns null when the key is missing, and GetValue also yields null when the key exists
        /// without a Serial value.
        /// </summary>
        public string readSerialFromReg()
        {
            RegistryKey sub = Registry.LocalMachine.OpenSubKey("SOFTWARE\\jaltelin\\" + product);
            if (sub == null)
                return null;
            return (string)sub.GetValue("Serial");

        }

        /// <summary>
        /// Returns the trimmed SerialNumber of the first physical medium, in WMI enumeration order,
        /// that has one. It throws when no medium reports a serial, and that exception is not
        /// caught here.
        /// </summary>
        public string getWinID()
        {
            var mbs = new ManagementObjectSearcher("SELECT * FROM Win32_PhysicalMedia");
            foreach (ManagementObject wmi_HD in mbs.Get())
            {
                if (wmi_HD["SerialNumber"] != null)
                {
                    return wmi_HD["SerialNumber"].ToString().Trim();
                }
            }
            throw new Exception("No of your harddrives have a serial number, but this is required to register this product...");



        }
        /// <summary>
        /// A key passes only if it parses as an unsigned 64-bit number strictly between the two
        /// bounds (so twelve digits), gives remainder 1337 when divided by 1361, and has a digit
        /// sum with remainder 7 when divided by 13. For example, "12345" parses but fails the lower
        /// bound. If parsing fails, tmp is 0 and ret is already false, and the remaining &amp;=
        /// steps keep it false.
        /// </summary>
        public bool checkSerialFormat(string serial)
        {
            ulong tmp;
            bool ret;

            ret = UInt64.TryParse(serial, out tmp);
            ret &= tmp > 100000000000;
            ret &= tmp < 999999999999;
            ret &= tmp % 1361 == 1337;
            ret &= ((Quersumme(tmp) % 13) == 7);
            return ret;

        }

        /// <summary>
        /// Adds up the decimal digits, e.g. 1234 gives 4+3+2+1 = 10. The do-while makes 0 return 0,
        /// and twelve nines sum to 108, which fits easily in an int.
        /// </summary>
        private int Quersumme(ulong Serial)
        {
            int summe = 0;
            do
            {
                summe = summe + (int)(Serial % 10);
                Serial = Serial / 10;
            } while (Serial > 0);
            return summe;
        }

        /// <summary>
        /// Checks the current process token; in a non-elevated process under UAC, an administrator
        /// account is reported as not in the role.
        /// </summary>
        public static bool IsAdministrator()
        {
            var identity = WindowsIdentity.GetCurrent();
            var principal = new WindowsPrincipal(identity);
            return principal.IsInRole(WindowsBuiltInRole.Administrator);
        }

    }
}
