/*
 * Static helpers for the service. They gather machine facts for an AgentInfo record (IPv4
 * addresses, enclosure serial number, active user), find which processes hold a file and test
 * whether a file can be opened exclusively. They also walk WMI to fixed NTFS volumes and write IE
 * feature-control registry values for the UI executable. Most helpers log errors through
 * Logger.Instance and return a default, but FindLockers and GetNtfsVolumeDrives let exceptions
 * reach the caller.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Management;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Runtime.InteropServices;
using EVTEZO.Client.Common;
using EVTEZO.Client.Common.Interface.DataContracts;
using EVTEZO.Client.Service.Lib.Win32;
using Microsoft.Win32;

namespace EVTEZO.Client.Service.Lib
{
    internal static class Utils
    {
        /// <summary>
        /// Takes at most one IPv4 address from each Ethernet or Wi-Fi interface, and only from
        /// interfaces that have a gateway. A routed wired adapter and a routed wireless adapter
        /// give "a,b". Any error returns an empty string, because the join runs only after the
        /// whole loop completes.
        /// </summary>
        public static string GetIpAddresses()
        {
            string ipAddresses = string.Empty;
            try
            {
                var ipAddressList = new List<System.Net.IPAddress>();
                foreach (var networkInterface in NetworkInterface.GetAllNetworkInterfaces())
                {
                    if (networkInterface.NetworkInterfaceType == NetworkInterfaceType.Ethernet || networkInterface.NetworkInterfaceType == NetworkInterfaceType.Wireless80211)
                    {
                        var ipProps = networkInterface.GetIPProperties();
                        if (ipProps.GatewayAddresses.Any() && ipProps.UnicastAddresses.Any(x => x.Address.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork))
                        {
                            ipAddressList.Add(ipProps.UnicastAddresses.First(x => x.Address.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork).Address);
                        }
                    }
                }
                ipAddresses = string.Join(",", ipAddressList);
            }
            catch (Exception ex)
            {
                Logger.Instance.Error(ex);
            }
            return ipAddresses;
        }

        /// <summary>
        /// Reads SerialNumber from the first Win32_SystemEnclosure instance. Returns an empty
        /// string when there is no instance or the query fails, and null when the property value is
        /// not a string.
        /// </summary>
        public static string GetBIOSSN()
        {
            string serialNumber = string.Empty;
            try
            {
                using (var searcher = new ManagementObjectSearcher("select serialNumber from Win32_SystemEnclosure"))
                {
                    foreach (var queryObj in searcher.Get())
                    {
                        serialNumber = queryObj.Properties["SerialNumber"].Value as string;
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.Error(ex);
            }

            return serialNumber;
        }

        public static string GetUserId(bool isOnlyId = true)
        {
            string activeUser = "SYSTEM";
            try
            {
                var sessionInfoList = new List<WTS_SESSION_INFO>();
                IntPtr sessionInfoPtr = IntPtr.Zero;
                int sessionCount = 0;
                int dataSize = Marshal.SizeOf(typeof(WTS_SESSION_INFO));

                if (Win32Methods.WTSEnumerateSessions(IntPtr.Zero, 0, 1, ref sessionInfoPtr, ref sessionCount))
                {
                    var addr = (Int64)sessionInfoPtr;
                    for (var i = 0; i < sessionCount; i++)
                    {
                        var sessionInfo = (WTS_SESSION_INFO)Marshal.PtrToStructure((IntPtr)addr, typeof(WTS_SESSION_INFO));
                        addr += dataSize;
                        
                        if (sessionInfo.State == WTS_CONNECTSTATE_CLASS.WTSActive)
                        {
                            sessionInfoList.Add(sessionInfo);
                            break;
                        }
                    }
                    Win32Methods.WTSFreeMemory(sessionInfoPtr);
                }

                // size counts bytes including the terminating null, so size > 1 means the name is
                // not empty. The same pointer variable is reused for each query and freed after
                // each read.
                if (sessionInfoList.Count > 0 && Win32Methods.WTSQuerySessionInformation(IntPtr.Zero, sessionInfoList[0].SessionID, WTS_INFO_CLASS.WTSUserName, out sessionInfoPtr, out var size) && size > 1)
                {
                    activeUser = Marshal.PtrToStringAnsi(sessionInfoPtr);
                    Win32Methods.WTSFreeMemory(sessionInfoPtr);

                    if (!isOnlyId && Win32Methods.WTSQuerySessionInformation(IntPtr.Zero, sessionInfoList[0].SessionID, WTS_INFO_CLASS.WTSDomainName, out sessionInfoPtr, out size) && size > 1)
                    {
                        activeUser = Marshal.PtrToStringAnsi(sessionInfoPtr) + "\\" + activeUser;
                        Win32Methods.WTSFreeMemory(sessionInfoPtr);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.Error(ex);
            }

            return activeUser;
        }

        /// <summary>
        /// Asks Restart Manager which processes hold the file, using a fresh GUID as the session
        /// key. The first RmGetList call, with a zero-length buffer, returns either 0 (no holders,
        /// so the list is empty) or 234 with the count needed. The second call fills an array of
        /// that size, and the session is ended in finally on every path after it starts.
        /// </summary>
        public static List<Process> FindLockers(string fileName)
        {
            var key = Guid.NewGuid().ToString();
            int result;

            result = Win32Methods.RmStartSession(out uint session, 0, key);
            if (result != 0) throw new Exception(string.Format("Error {0} starting a Restart Manager session.", result));

            var retVal = new List<Process>();

            try
            {
                const int errorMoreData = 234;
                uint emptyBufferSize = 0, pnProcInfo = 0, lpdwRebootReasons = RM_REBOOT_REASON.RmRebootReasonNone;

                string[] resources = { fileName }; // Just checking on one resource.

                result = Win32Methods.RmRegisterResources(session, (uint)resources.Length, resources, 0, null, 0, null);

                if (result != 0) throw new Exception("Could not register resource.");

                result = Win32Methods.RmGetList(session, out uint pnProcInfoNeeded, ref emptyBufferSize, null, ref lpdwRebootReasons);

                if (result == errorMoreData)
                {
                    var processInfo = new RM_PROCESS_INFO[pnProcInfoNeeded];

                    pnProcInfo = pnProcInfoNeeded;

                    result = Win32Methods.RmGetList(session, out pnProcInfoNeeded, ref pnProcInfo, processInfo, ref lpdwRebootReasons);

                    if (result != 0) throw new Exception(string.Format("Error {0} listing lock processes", result));

                    // Ids of processes that have exited since the list was taken are skipped,
                    // because GetProcessById throws ArgumentException for them.
                    for (var i = 0; i < pnProcInfo; i++)
                    {
                        try
                        {
                            retVal.Add(Process.GetProcessById(processInfo[i].Process.dwProcessId));
                        }
                        catch (ArgumentException)
                        {
                            // Process ended.
                        }
                    }
                }
                else if (result != 0)
                    throw new Exception(string.Format("Error {0} getting the size of the result.", result));
            }
            finally
            {
                Win32Methods.RmEndSession(session);
            }

            return retVal;
        }

        /// <summary>
        /// Returns true when the file cannot be opened for reading with no sharing allowed. Any
        /// other open handle on the file makes that open fail.
        /// </summary>
        public static bool IsFileLocked(string fileName)
        {
            FileStream stream = null;

            try
            {
                var file = new FileInfo(fileName);
                stream = file.Open(FileMode.Open, FileAccess.Read, FileShare.None);
            }
            catch (IOException)
            {
                //the file is unavailable because it is:
                //still being written to
                //or being processed by another thread
                //or does not exist (has already been processed)
                return true;
            }
            finally
            {
                if (stream != null)
                    stream.Close();
            }

            //file is not locked
            return false;
        }

        /// <summary>
        /// Version is the assembly version of this library, since it is the executing assembly.
        /// </summary>
        public static AgentInfo GetAgentInfo(string agentId)
        {
            return new AgentInfo
            {
                AgentId = agentId,
                MachineName = Environment.MachineName,
                IpAddress = Utils.GetIpAddresses(),
                Version = Assembly.GetExecutingAssembly().GetName().Version.ToString(),
                UserId = Utils.GetUserId(),
                BIOSSN = Utils.GetBIOSSN()
            };
        }

        /// <summary>
        /// Follows WMI associations from SCSI or IDE disk drives to their partitions and then to
        /// their logical disks, keeping volumes that are ready, fixed and formatted NTFS. Readiness
        /// is checked first because DriveFormat throws on a drive that is not ready. No errors are
        /// caught here.
        /// </summary>
        public static List<DriveInfo> GetNtfsVolumeDrives()
        {
            var drives = new List<DriveInfo>();

            using (var searcher = new ManagementObjectSearcher("SELECT * FROM Win32_DiskDrive WHERE InterfaceType='SCSI' OR InterfaceType='IDE'"))
            {
                foreach (ManagementObject queryObj in searcher.Get())
                {
                    foreach (ManagementObject singlePartition in queryObj.GetRelated("Win32_DiskPartition"))
                    {
                        foreach (ManagementObject logicalDisk in singlePartition.GetRelated("Win32_LogicalDisk"))
                        {
                            var drive = new DriveInfo(logicalDisk["Name"].ToString());

                            if (drive.IsReady)
                            {
                                if (drive.DriveType.Equals(DriveType.Fixed) && drive.DriveFormat.Equals("NTFS"))
                                {
                                    drives.Add(drive);
                                }
                            }
                        }
                    }
                }
            }

            return drives;
        }

        /// <summary>
        /// Writes one DWORD per feature under HKLM FeatureControl\&lt;feature&gt;, with the UI
        /// executable's file name as the value name, creating keys as needed. This needs write
        /// access to HKLM. The loop sits inside the try, so a failure on one feature skips all the
        /// remaining ones and is only logged.
        /// </summary>
        public static void SetBrowserFeatures()
        {
            try
            {

                var featureControlRoot = @"SOFTWARE\Microsoft\Internet Explorer\Main\FeatureControl\";
                var appName = @"EVTEZO.Client.App.UI.exe";

                var features = new Dictionary<string, uint>
                {
                    {"FEATURE_96DPI_PIXEL", 0x00000001},
                    {"FEATURE_BROWSER_EMULATION", 0x00002AF9},
                    {"FEATURE_AJAX_CONNECTIONEVENTS", 0x00000001},
                    {"FEATURE_ENABLE_CLIPCHILDREN_OPTIMIZATION", 0x00000001},
                    {"FEATURE_GPU_RENDERING", 0x00000001},
                    {"FEATURE_IVIEWOBJECTDRAW_DMLT9_WITH_GDI", 0x00000000},
                    {"FEATURE_NINPUT_LEGACYMODE", 0x00000000},
                    {"FEATURE_DISABLE_NAVIGATION_SOUNDS", 0x00000001},
                    {"FEATURE_SCRIPTURL_MITIGATION", 0x00000001},
                    {"FEATURE_SPELLCHECKING", 0x00000000},
                    {"FEATURE_STATUS_BAR_THROTTLING", 0x00000001},
                    {"FEATURE_VALIDATE_NAVIGATE_URL", 0x00000001},
                    {"FEATURE_WEBOC_DOCUMENT_ZOOM", 0x00000001},
                    {"FEATURE_WEBOC_POPUPMANAGEMENT", 0x00000000},
                    {"FEATURE_ADDON_MANAGEMENT", 0x00000000},
                    {"FEATURE_WEBSOCKET", 0x00000001},
                    {"FEATURE_WINDOW_RESTRICTIONS", 0x00000000},
                };

                foreach (var feature in features)
                {
                    using (var featureKey = Registry.LocalMachine.CreateSubKey(featureControlRoot + feature.Key, RegistryKeyPermissionCheck.ReadWriteSubTree))
                    {
                        featureKey.SetValue(appName, feature.Value, RegistryValueKind.DWord);
                    }
                }

            }
            catch (Exception ex)
            {
                Logger.Instance.Error(ex);
            }
        }
    }
}
