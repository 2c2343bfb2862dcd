/*
 * Drives firmware upgrades of a device through a TAPILAN wrapper. It burns boot, MEST and FFS
 * images to fixed flash addresses, or loads application and MEST images into RAM. Every burn goes
 * through Burn, which sets the wrapper's burn address, moves the device into the boot manager
 * running state if needed, then writes the file. Boot, MEST and resetting FFS burns then call
 * ResetAndVerifyRunningStatus, which raises the manual reset callback when the device status is
 * not the expected one. The shared _initialVersion field holds a version read before an upgrade.
 * callbackEventArgs carries the reset flag to that callback.
 */
using System;
using System.Runtime.InteropServices;
using TAPILAN.Structs;
using System.Collections.Generic;


namespace IxteVos
{
    public class MT_SeeQUpgrade : IxteVo_SeeQ
    {
        //constructor. It accepts the current tw instance from EyeSphere_Api
        public MT_SeeQUpgrade(TAPILAN.ITAPILAN_Wrapper tw)
        {
            // ResetAndVerifyRunningStatus and the debug switch in Burn use
            // TAPILAN_Wrapper.Instance rather than the wrapper stored here; every other call goes
            // through this one.
            this.TapilanWrapper = tw;
        }

        // Hard Coded Addresses
        private const string _BOOT_ADDRESS = "0x10000000";
        private const string _MEST_ADDRESS = "0x10200000";
        private const string _FFS_ADDRESS = "0x10180000";
        private const string _FFS2_ADDRESS = "0x18180000";
        private const string _MEST2_ADDRESS = "0x18200000";

        public static string BOOT_ADDRESS { get => _BOOT_ADDRESS; }
        public static string MEST_ADDRESS { get => _MEST_ADDRESS; }
        public static string FFS_ADDRESS { get => _FFS_ADDRESS; }
        public static string FFS2_ADDRESS { get => _FFS2_ADDRESS; }
        public static string MEST2_ADDRESS { get => _MEST2_ADDRESS; }

        // timeout in seconds to wait after reset command before getting starteup error status
        public int startupTimeout = 30;

        public EventHandler<callbackEventArgs> manualReset;

        private List<Dictionary<string, string>> ffs_backups;

        // started status of burning
        public bool Started { get; private set; }

        // done status of burning
        public bool Done { get; private set; }

        // progress percentage of burning
        public int progressPercentage { get; private set; }

        private TAPI_progressEvent_t burn_progress_event;

        /// <summary>
        /// Holds the version read before an upgrade: the boot manager version in BurnBoot and the
        /// MEST version in BurnMest and LoadMest; only LoadMest compares it afterwards.
        /// </summary>
        private string _initialVersion;

        /// <summary>
        /// Burns boot file and issues reset command.
        /// </summary>
        public TAPI_result_e BurnBoot(string filePath, TAPI_progressEvent_t progressEvent, EventHandler<callbackEventArgs> manualResetCallback, bool needReset)
        {
            MT_SeeQConnection mtCon = new MT_SeeQConnection(this.TapilanWrapper);
            // The result code of this read is not checked, so a failed read does not stop the
            // burn.
            mtCon.GetBootManagerVersion(ref _initialVersion);

            var rv = Burn(filePath, _BOOT_ADDRESS, ref progressEvent);
            if (rv == TAPI_result_e.TAPI_OK)
            {
                // With needReset the device should come back in TAPI_BOOT_MANAGER_STARTED after
                // reset; without it, the device should still be in TAPI_BOOT_MANAGER_RUNNING.
                rv = ResetAndVerifyRunningStatus(manualResetCallback, needReset, needReset ? TAPI_status_e.TAPI_BOOT_MANAGER_STARTED : TAPI_status_e.TAPI_BOOT_MANAGER_RUNNING);
            }

            return rv;
        }

        /// <summary>
        /// Burns MEST file and issues reset command.
        /// </summary>
        public TAPI_result_e BurnMest(string filePath, ref TAPI_progressEvent_t progressEvent, EventHandler<callbackEventArgs> manualResetCallback, bool needReset, int bank = 0)
        {
            MT_SeeQConnection mtCon = new MT_SeeQConnection(this.TapilanWrapper);
            var mestVer = "";
            // The result code is ignored; if the read does not set mestVer, it stays an empty
            // string.
            mtCon.GetMESTVersion(ref mestVer);

            return BurnMest(filePath, mestVer, ref progressEvent, manualResetCallback, needReset, bank);
        }

        /// <summary>
        /// Burns MEST file and issues reset command.
        /// </summary>
        public TAPI_result_e BurnMest(string filePath, string initialMestVersion, ref TAPI_progressEvent_t progressEvent, EventHandler<callbackEventArgs> manualResetCallback, bool needReset, int bank = 0)
        {
            // Overwrites any version recorded by an earlier call.
            this._initialVersion = initialMestVersion;

            var rv = TAPI_result_e.TAPI_BAD_INPUT;

            // Bank 0 selects the first MEST address; any other value, such as 1 or -1, selects
            // MEST2.
            string burnAddress = bank == 0 ? _MEST_ADDRESS : _MEST2_ADDRESS;

            rv = Burn(filePath, burnAddress, ref progressEvent);
            if (rv == TAPI_result_e.TAPI_OK)
            {
                rv = ResetAndVerifyRunningStatus(manualResetCallback, needReset, needReset ? TAPI_status_e.TAPI_BOOT_MANAGER_STARTED : TAPI_status_e.TAPI_BOOT_MANAGER_RUNNING);
            }

            return rv;
        }

        /// <summary>
        /// Loads application FW to RAM.
        /// </summary>
        public TAPI_result_e LoadApplication(string filePath, TAPI_progressEvent_t progressEvent)
        {
            MT_SeeQConnection mtCon = new MT_SeeQConnection(this.TapilanWrapper);
            var rv = this.TapilanWrapper.LoadApplication(filePath, ref progressEvent);

            return rv;
        }

        /// <summary>
        /// Loads Mest FW to RAM.
        /// </summary>
        public TAPI_result_e LoadMest(string filePath, TAPI_progressEvent_t progressEvent)
        {
            MT_SeeQConnection mtCon = new MT_SeeQConnection(this.TapilanWrapper);
            // Read before loading so the version after loading can be compared with it.
            mtCon.GetMESTVersion(ref _initialVersion);

            var rv = this.TapilanWrapper.LoadApplication(filePath, ref progressEvent);
            if (rv == TAPI_result_e.TAPI_OK)
            {
                var curMestVersion = string.Empty;
                mtCon.GetMESTVersion(ref curMestVersion);
                // If both reads give the same string, the result becomes TAPI_NO_CHANGES even
                // though the load itself returned TAPI_OK.
                if (_initialVersion == curMestVersion)
                {
                    // Burning completed with success, but version was not changed.
                    rv = TAPI_result_e.TAPI_NO_CHANGES;
                }
            }

            return rv;
        }

        /// <summary>
        /// Burns FFS filesystem file and issues reset command.
        /// </summary>
        public TAPI_result_e BurnFFS(string filePath, TAPI_progressEvent_t progressEvent, EventHandler<callbackEventArgs> manualResetCallback, bool needReset)
        {
            // Always writes to the first FFS address; no bank choice is offered.
            var rv = Burn(filePath, _FFS_ADDRESS, ref progressEvent);
            if (rv == TAPI_result_e.TAPI_OK)
            {
                rv = ResetAndVerifyRunningStatus(manualResetCallback, needReset, needReset ? TAPI_status_e.TAPI_BOOT_MANAGER_STARTED : TAPI_status_e.TAPI_BOOT_MANAGER_RUNNING);
            }

            return rv;
        }

        /// <summary>
        /// Burns FFS filesystem file. Should be only called in TAPI_Running status (e.g. after Mest started, but before startup of Application finished)
        /// </summary>
        public TAPI_result_e BurnFFS(string filePath, ref TAPI_progressEvent_t progressEvent)
        {
            // No status check or reset follows, so the caller must already have the device in the
            // state this needs.
            var rv = Burn(filePath, _FFS_ADDRESS, ref progressEvent);

            return rv;
        }

        /// <summary>
        /// Every burn path goes through here: it reads the device status, connects into boot
        /// manager running mode when needed, and only then writes the file.
        /// </summary>
        private TAPI_result_e Burn(string filePath, string address, ref TAPI_progressEvent_t progressEvent)
        {
            MT_SeeQConnection mtCon = new MT_SeeQConnection(this.TapilanWrapper);
            this.TapilanWrapper.BurnAddress = address;

            TAPI_status_e status;
            TAPI_result_e rv = mtCon.GetStatus(out status);
            // A failed status read leaves its error in rv, so nothing is burned. A device in any
            // other state is switched to debug and reconnected, waiting for
            // TAPI_BOOT_MANAGER_RUNNING.
            if (rv == TAPI_result_e.TAPI_OK && status != TAPI_status_e.TAPI_BOOT_MANAGER_RUNNING)
            {
                TAPILAN.TAPILAN_Wrapper.Instance.switchToDebug();
                rv = mtCon.Connect(TAPI_status_e.TAPI_BOOT_MANAGER_RUNNING);
            }

            // Runs only when the status read succeeded and any needed reconnect succeeded.
            if (rv == TAPI_result_e.TAPI_OK)
                rv = this.TapilanWrapper.burnCode(filePath, ref progressEvent);

            return rv;
        }

        /// <summary>
        /// Builds callbacks that update Started, progressPercentage and Done, so a caller can poll
        /// those properties while a burn runs.
        /// </summary>
        private TAPI_progressEvent_t getDefaultProgressEvent()
        {
            TAPI_progressEvent_t progressEvent = new TAPI_progressEvent_t
            {
                onStart = defaultOnStart
            ,
                OnProgress = defaultOnProgress
            ,
                OnDone = defaultOnDone
            };
            return progressEvent;
        }

        /// <summary>
        /// Marks that the burn has begun.
        /// </summary>
        TAPI_result_e defaultOnStart([MarshalAs(UnmanagedType.LPStr)] string context, ref TAPI_progress_t progress)
        {
            Started = true;
            return TAPI_result_e.TAPI_OK;
        }

        TAPI_result_e defaultOnProgress([MarshalAs(UnmanagedType.LPStr)] string context, ref TAPI_progress_t progress)
        {
            unsafe
            {
                // Progress reported in any other unit leaves progressPercentage unchanged.
                if (progress.unit == UnitEnum.Percent)
                {
                    // The share of the work done, truncated to an int, so 42.9 shows as 42.
                    progressPercentage = (int)(progress.workDone * 100 / progress.workPlan);
                }
            }
            return TAPI_result_e.TAPI_OK;
        }

        /// <summary>
        /// Marks that the burn has finished.
        /// </summary>
        TAPI_result_e defaultOnDone([MarshalAs(UnmanagedType.LPStr)] string context, ref TAPI_progress_t progress)
        {
            Done = true;
            return TAPI_result_e.TAPI_OK;
        }

        /// <summary>
        /// Reads the status once. On a failed read or a mismatch, it raises the callback and, only
        /// with needReset, reconnects and reads again. Any remaining mismatch is reported as
        /// TAPI_ERROR_STARTING_MEST.
        /// </summary>
        private TAPI_result_e ResetAndVerifyRunningStatus(EventHandler<callbackEventArgs> manualResetCallback, bool needReset, TAPI_status_e expected)
        {
            MT_SeeQConnection mtCon = new MT_SeeQConnection(TAPILAN.TAPILAN_Wrapper.Instance);
            TAPI_status_e status = default;
            TAPI_result_e rv = TAPI_result_e.TAPI_BAD_INPUT;

            rv = mtCon.GetStatus(out status);

            // The callback fires on any failure or mismatch, even without needReset, in which case
            // the subscriber receives NeedReset false.
            if (rv != TAPI_result_e.TAPI_OK || status != expected)
            {
                var data = new callbackEventArgs(needReset);
                manualResetCallback?.Invoke(this, data);
                if (needReset)
                {
                    // Reconnects waiting for the expected status, then rereads it so the check
                    // below sees the state after the reset.
                    rv = mtCon.Reconnect(expected);

                    if (rv == TAPI_result_e.TAPI_OK) rv = mtCon.GetStatus(out status);
                }
            }

            if (rv == TAPI_result_e.TAPI_OK)
            {
                // For example, expecting TAPI_BOOT_MANAGER_STARTED but reading
                // TAPI_BOOT_MANAGER_RUNNING returns TAPI_ERROR_STARTING_MEST, even after a boot or
                // FFS burn.
                if (status != expected)
                {
                    rv = TAPI_result_e.TAPI_ERROR_STARTING_MEST;
                }
            }

            return rv;
        }

        /// <summary>
        /// Closes and reopens the library first, then sends the reset command with startupTimeout;
        /// the result text from the command is discarded.
        /// </summary>
        private TAPI_result_e Reset()
        {
            TAPI_result_e rv = TAPI_result_e.TAPI_OK;
            MT_EyeSphereCommand mtCmd = new MT_EyeSphereCommand(this.TapilanWrapper, false);
            string result = String.Empty;

            rv = LibCloseAndReopen();

            if (rv == TAPI_result_e.TAPI_OK)
            {
                rv = mtCmd.Reset(startupTimeout, ref result);
            }

            return rv;
        }

        /// <summary>
        /// The results of the first Detach and of closeOnline are ignored, so libClose always runs.
        /// Each later step runs only if the one before returned TAPI_OK.
        /// </summary>
        private TAPI_result_e LibCloseAndReopen()
        {
            TAPI_result_e rv = TAPI_result_e.TAPI_OK;
            this.TapilanWrapper.Detach();
            this.TapilanWrapper.closeOnline();

            // Close & reopen library
            if (rv == TAPI_result_e.TAPI_OK) rv = this.TapilanWrapper.libClose(true);
            if (rv == TAPI_result_e.TAPI_OK) rv = this.TapilanWrapper.LibReopen();
            if (rv == TAPI_result_e.TAPI_OK) rv = this.TapilanWrapper.Detach();

            return rv;
        }
    }

    /// <summary>
    /// Event args injected when reset of device is necessary.
    /// </summary>
    public class callbackEventArgs : EventArgs
    {
        /// <summary>
        /// AddDelay keeps its default of false with this constructor.
        /// </summary>
        public callbackEventArgs(bool needReset)
        {
            this.NeedReset = needReset;
        }

        /// <summary>
        /// Sets both flags to avoid writing additional code.
        /// </summary>
        public callbackEventArgs(bool needReset, bool addDelay)
        {
            this.NeedReset = needReset;
            this.AddDelay = addDelay;
        }

        /// <summary>
        /// True if device reset is required
        /// </summary>
        public bool NeedReset { get; set; }

        /// <summary>
        /// Deprecated, doesn't do anything anymore.
        /// True if device reset should wait at least 3 seconds before reconnecting
        /// </summary>
        public bool AddDelay { get; set; }
    }
}
