/*
 * Builds a snapshot of the local Windows version, edition and architecture and sends it to the
 * server as a heartbeat through the injected ServerCommunicator. Start sends one Start heartbeat
 * and marks the manager as running. Stop can send a Shutdown heartbeat without computer data and
 * clears the flag, after which Start may run again. Send failures are logged rather than thrown,
 * so neither Start nor Stop fails because the server cannot be reached.
 */
using System;
using System.Diagnostics;
using Velmetor.Engine.ServiceReference;
using Velmetor.Utils;
using OperatingSystem = Velmetor.Utils.OperatingSystem;

namespace Velmetor.Engine.Manager
{
    public class HeartbeatManager 
    {
        #region fields

        private readonly ServerCommunicator serverCommunicator;
        private bool _isStarted = false;

        #endregion

        #region constructors

        public HeartbeatManager(ServerCommunicator serverCommunicator)
        {
            this.serverCommunicator = serverCommunicator;
        }

        #endregion

        #region outModules

        /// <summary>
        /// Errors from collecting the data and from the web call, including a nonzero server return
        /// code, end here as a logged error, so callers never see an exception.
        /// </summary>
        public void SendHeartbeat(HeartbeatType type)
        {
            try
            {
                BasicComputerInfos basicComputerInfos = GetBasicComputerInfos();
                serverCommunicator.SendHeartbeat(type, basicComputerInfos);
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        public void Start()
        {
            // Only a second Start without a Stop in between throws. The flag is set after the
            // heartbeat whether or not the heartbeat reached the server.
            if (_isStarted)
                throw new Exception("HeartbeatManager is already started!");

            Logger.Info("HeartbeatManager starting...");

            var stopWatch = new Stopwatch();
            stopWatch.Start();

            SendHeartbeat(HeartbeatType.Start);
            
            _isStarted = true;

            Logger.Info("HeartbeatManager started ({0}ms)", stopWatch.ElapsedMilliseconds);
        }

        public void Stop(bool sendShutdown)
        {
            var stopWatch = new Stopwatch();
            stopWatch.Start();
            Logger.Info("HeartbeatManager wird gestoppt!");

            try
            {
                // Passes no computer data. A failure here is only a warning, and the flag below is
                // cleared either way.
                if (sendShutdown)
                    serverCommunicator.SendHeartbeat(HeartbeatType.Shutdown, null);
            }
            catch (Exception ex)
            {
                Logger.Warning(ex);
            }

            _isStarted = false;
            Logger.Info("HeartbeatManager ist gestoppt! ({0}ms)", stopWatch.ElapsedMilliseconds);
        }

        /// <summary>
        /// Returns null after reporting and logging any failure. The heartbeat is then still sent,
        /// with no computer data.
        /// </summary>
        private BasicComputerInfos GetBasicComputerInfos()
        {
            try
            {
                var basicComputerInfos = new BasicComputerInfos();
                var osInfo = OperatingSystem.GetOSInfo();

                // Product type and suite mask are widened to int for the service contract, and the
                // type is always reported as Windows.
                basicComputerInfos.OperatingSystem = new OperatingSystemData
                                                         {
                                                             Version = new SystemVersion { Major = osInfo.dwMajorVersion, Minor = osInfo.dwMinorVersion, Build = osInfo.dwBuildNumber },
                                                             Type = OperatingSystemType.Windows,
                                                             ProductType = System.Convert.ToInt32(osInfo.wProductType),
                                                             SuiteMask = System.Convert.ToInt32(osInfo.wSuiteMask)
                                                         };

                basicComputerInfos.OperatingSystem.OtherTypeDescription = SupportTag.GetSupportTag();

                int productCode;
                // The OS and service-pack version numbers feed the product lookup, and its output
                // code is stored as the SKU.
                NativeMethods.GetProductInfo(osInfo.dwMajorVersion, osInfo.dwMinorVersion, osInfo.wServicePackMajor, osInfo.wServicePackMinor, out productCode);
                basicComputerInfos.OperatingSystem.SKU = productCode;

                basicComputerInfos.OperatingSystem.IsPortable = OperatingSystem.IsPortable();

                basicComputerInfos.Architecture = OperatingSystem.Is64Bit()
                                                      ? OperatingSystemArchitecture.Architecture64bit
                                                      : OperatingSystemArchitecture.Architecture32bit;

                // The battery, virtual-machine and uptime fields are sent as fixed values, not
                // measured ones.
                basicComputerInfos.HasBattery = false;

                basicComputerInfos.IsVirtualMaschine = false;

                basicComputerInfos.TimeSpanSinceBootUp = 0;

                return basicComputerInfos;
            }
            catch (Exception ex)
            {
                serverCommunicator.SendErrorToServer(ex.ToString());
                Logger.Fatal(ex);
            }

            return null;
        }

        #endregion
    }
}
