/*
 * Manages a device link through an injected wrapper by opening the library, polling device status
 * until it matches an expected value or a time limit passes, and then detaching or closing.
 * Connect, Reconnect and checkEthernetConnection share one retry pattern: open, read status
 * through GetStatus, close, and try again. AbortConnect can cancel Connect from another thread
 * through two shared flags. checkEthernetConnection pings the wrapper's host before each open
 * attempt, and the version and serial getters return the wrapper's results directly.
 */
using System;
using System.Collections.Generic;
using System.Net.NetworkInformation;
using System.Threading;
using System.Timers;
using TAPILAN;
using TAPILAN.Structs;

namespace IxteVos
{
    public class MT_SeeQConnection : IxteVo_SeeQ
    {
        /// <summary>
        /// True only while Connect's loop runs, so AbortConnect ignores requests made when no
        /// connect attempt is in progress.
        /// </summary>
        private bool _connecting = false;
        /// <summary>
        /// Read on each pass of Connect's loop and cleared when Connect ends, so a cancel affects
        /// only the current attempt.
        /// </summary>
        private bool _abortConnect = false;

        public MT_SeeQConnection(ITAPILAN_Wrapper tw)
        {
            this.TapilanWrapper = tw;
        }

        /// <summary>
        /// Opens the library, sends "ps" and resets unless the reply begins with the checked text,
        /// then polls status every 100 ms for up to 60 seconds; returns the last GetStatus result,
        /// which does not show whether OK status was reached.
        /// </summary>
        private TAPI_result_e OLDConnect()
        {
            string response = string.Empty;
            TAPI_result_e rc = this.TapilanWrapper.libOpen();
            if (rc == TAPI_result_e.TAPI_RESULT_OK)
                rc = this.TapilanWrapper.eyeSphereCommand("ps", ref response);
            // IndexOf != 0 is true both when the text is absent (-1) and when it appears later in
            // the reply.
            if (rc == TAPI_result_e.TAPI_RESULT_OK && response.IndexOf("AWS2") != 0)
            {
                rc = this.TapilanWrapper.reset();
            }
            if (rc == TAPI_result_e.TAPI_RESULT_OK)
            {
                TAPI_status_e tapiStatusE = TAPI_status_e.TAPI_STATUS_BUSY;
                for (DateTime dateTime = DateTime.Now; (DateTime.Now - dateTime).TotalSeconds < 60.0; Thread.Sleep(100))
                {
                    rc = this.GetStatus(out tapiStatusE);
                    if (tapiStatusE == TAPI_status_e.TAPI_STATUS_OK)
                        break;
                }
            }
            return rc;
        }

        public TAPI_result_e Connect() => this.Connect(TAPI_status_e.TAPI_STATUS_OK);

        public void AbortConnect() { if (_connecting) _abortConnect = true; }

        /// <summary>
        /// Retries for up to 60 seconds, treating a library-version result from libOpen as usable;
        /// a non-matching status closes the library and waits one second. Example: if the device
        /// reports BUSY for about 5 seconds and then OK, around six passes run and OK is returned.
        /// </summary>
        public TAPI_result_e Connect(TAPI_status_e expectedStatus)
        {
            TAPI_result_e tapiResultE = TAPI_result_e.TAPI_RESULT_DEVICE_NOT_FOUND;
            TAPI_status_e status = TAPI_status_e.TAPI_STATUS_BUSY;
            DateTime now = DateTime.Now;
            _connecting = true;
            while ((DateTime.Now - now).TotalSeconds < 60.0 && !_abortConnect)
            {
                tapiResultE = this.TapilanWrapper.libOpen();
                if (tapiResultE == TAPI_result_e.TAPI_RESULT_OK || tapiResultE == TAPI_result_e.TAPI_RESULT_LIB_VERSION)
                {
                    tapiResultE = this.GetStatus(out status);
                    if(tapiResultE == TAPI_result_e.TAPI_RESULT_OK && status == expectedStatus)
                        break;
                    tapiResultE = this.TapilanWrapper.libClose();
                    Thread.Sleep(1000);
                }
                else
                    Thread.Sleep(1000);
            }
            _connecting = false;
            // Cancellation replaces whatever result the last pass produced.
            if (_abortConnect) tapiResultE = TAPI_result_e.TAPI_RESULT_CANCELED;
            _abortConnect =false;

            // After a timeout the last result usually comes from libClose, so a successful close
            // with the wrong status is reported as an unexpected device state instead of OK.
            if (status != expectedStatus && tapiResultE == TAPI_result_e.TAPI_RESULT_OK)
            {
                tapiResultE = TAPI_result_e.TAPI_RESULT_UNEXPECTED_DEVICE_STATE;
            }
            return tapiResultE;
        }

        /// <summary>
        /// Works on the wrapper singleton, not the injected instance. If detaching fails and force
        /// is false, the library stays open and the detach error is returned.
        /// </summary>
        public TAPI_result_e Disconnect(bool force)
        {
            TAPI_result_e TAPILANResult = TAPI_result_e.TAPI_RESULT_OK;
            if (TAPILAN_Wrapper.Instance.IsAttached)
            {
                TAPILANResult = TAPILAN_Wrapper.Instance.Detach();
            }
            if(TAPILANResult == TAPI_result_e.TAPI_RESULT_OK || force)
                TAPILANResult = TAPILAN_Wrapper.Instance.libClose();
            return TAPILANResult;
        }

        public TAPI_result_e GetMESTVersion(ref string MESTVersion)
        {
            return this.TapilanWrapper.GetMestVersion(ref MESTVersion);
        }

        /// <summary>
        /// The libOpen result is not checked, and status is preset to BUSY, which is what callers
        /// see if getStatus leaves it unchanged.
        /// </summary>
        public TAPI_result_e GetStatus(out TAPI_status_e status)
        {
            this.TapilanWrapper.libOpen();
            status = TAPI_status_e.TAPI_STATUS_BUSY;
            return this.TapilanWrapper.getStatus(ref status);
        }

        public TAPI_result_e GetBootManagerVersion(ref string bootManagerVersion)
        {
            TAPI_result_e results = this.TapilanWrapper.GetBootManager(ref bootManagerVersion);
            return results;
        }

        public TAPI_result_e GetVersions(ref Dictionary<VersionType_e, string> versions)
        {
            return this.TapilanWrapper.GetAboutVersions(ref versions);
        }

        public TAPI_result_e GetSerialNumber(ref string sn)
        {
            TAPI_result_e results = this.TapilanWrapper.GetSerialNumber(ref sn);
            return results;
        }

        public TAPI_result_e Reconnect()
        {
            return this.Reconnect(TAPI_status_e.TAPI_STATUS_OK);
        }

        /// <summary>
        /// If LibReopen fails, its error is returned and Connect is not attempted.
        /// </summary>
        public TAPI_result_e Reconnect(TAPI_status_e expectedStatus)
        {
            TAPI_result_e result = TAPI_result_e.TAPI_RESULT_OK;
            result = this.TapilanWrapper.LibReopen();
            if (result == TAPI_result_e.TAPI_RESULT_OK)
            {
                result = this.Connect(expectedStatus);
            }
            return result;
        }

        /// <summary>
        /// A zero or negative timeout skips the loop and returns DEVICE_NOT_FOUND; the loop waits
        /// only for OK status.
        /// </summary>
        public TAPI_result_e checkEthernetConnection(int timeoutInSeconds)
        {
            TAPI_result_e rc = TAPI_result_e.TAPI_RESULT_DEVICE_NOT_FOUND;
            TAPI_status_e status = TAPI_status_e.TAPI_STATUS_BUSY;
            // The one-second sleep runs after every pass, including passes where the ping fails.
            for (DateTime time1 = DateTime.Now; (DateTime.Now - time1).TotalSeconds < (double) timeoutInSeconds; Thread.Sleep(1000))
            {
                if (this.ping())
                {
                    rc = this.TapilanWrapper.libOpen();
                    if (rc == TAPI_result_e.TAPI_RESULT_OK || rc == TAPI_result_e.TAPI_RESULT_LIB_VERSION)
                    {
                        rc = this.GetStatus(out status);
                        if (rc == TAPI_result_e.TAPI_RESULT_OK && status == TAPI_status_e.TAPI_STATUS_OK)
                            break;
                        rc = this.TapilanWrapper.libClose();
                    }
                }
            }
            // When the last result reports an attachment, this detaches, closes the online
            // session, closes and reopens the library, and reads status once more; that final read
            // supplies the returned code.
            if (status != TAPI_status_e.TAPI_STATUS_OK)
            {
                if (rc == TAPI_result_e.TAPI_RESULT_ATTACHED)
                {
                    this.TapilanWrapper.Detach();
                    this.TapilanWrapper.closeOnline();
                    this.TapilanWrapper.libClose();
                    this.TapilanWrapper.libOpen();
                    rc = this.GetStatus(out status);
                }
            }
            return rc;
        }

        /// <summary>
        /// Any exception from Ping.Send, such as one for an unresolvable host, is treated as
        /// unreachable.
        /// </summary>
        public bool ping()
        {
            Ping ping = new Ping();
            PingReply pingReply;
            try
            {
                pingReply = ping.Send(this.TapilanWrapper.Host);
            }
            catch(Exception)
            {
                return false;
            }

            return pingReply.Status == IPStatus.Success;
        }
    }
}
