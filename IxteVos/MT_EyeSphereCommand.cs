/*
 * Drives a remote target through the TAPILAN wrapper: it switches the running application, sends
 * the default-application request, reads the current application with "ps", and resets the target.
 * The switch, default and reset flows share one pattern. They detach if attached, issue the
 * command (often with one LibReopen and retry), call Attach with callBack_connect as the frame
 * callback, poll the _switched flag every 100 ms until it is set or the timeout passes, then
 * detach. _switched is the only state shared between the callback and these loops, and each flow
 * clears it before its Attach. The static SwitchAppBehavior and SwitchAppRetries set the retry
 * policy of the three-argument SwitchApplication for every instance.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using TAPILAN;
using TAPILAN.Structs;

namespace IxteVos
{
    /// <summary>
    /// Sets how SwitchApplication judges its retries: FORGIVING stops at the first successful
    /// retry, and STRICT needs ceil(SwitchAppRetries / 2) successful retries.
    /// </summary>
    public enum Behavior_e
    {
        FORGIVING,
        STRICT
    }

    public class MT_EyeSphereCommand : IxteVo_SeeQ
    {
        /// <summary>
        /// Static, so one value is shared by every instance; the five-argument SwitchApplication
        /// overwrites it for the duration of its call and then restores it.
        /// </summary>
        public static Behavior_e SwitchAppBehavior = Behavior_e.STRICT;
        /// <summary>
        /// Number of extra attempts made after a failed first attempt, and the base of the STRICT
        /// threshold, ceil(SwitchAppRetries / 2).
        /// </summary>
        public static int SwitchAppRetries = 3;

        /// <summary>
        /// Completion signal for the wait loops; set by callBack_connect, or by the core dump
        /// branch to end the wait early.
        /// </summary>
        private bool _switched = false;

        /// <summary>
        /// When true, the switch wait loop queries getStatus on every pass so that a core dump is
        /// caught, dumped and reported through message.
        /// </summary>
        private bool _checkCoreDump;

        public MT_EyeSphereCommand(ITAPILAN_Wrapper tw, bool checkCoreDump = false) : base()
        {
            _checkCoreDump = checkCoreDump;
            TapilanWrapper = tw;
        }

        /// <summary>
        /// Any invocation marks the attach as complete; the files argument is not read.
        /// </summary>
        public void callBack_connect(Dictionary<string, byte[]> files)
        {
            this._switched = true;
        }

        /// <summary>
        /// Uses an 80 s timeout, discards the message text and applies the static retry policy.
        /// </summary>
        public TAPI_result_e SwitchApplication(string command)
        {
            string message = string.Empty;
            return SwitchApplication(command, 80, ref message);
        }

        /// <summary>
        /// Makes one full switch attempt and returns its outcome; message is only appended to, so
        /// repeated attempts accumulate their errors.
        /// </summary>
        private TAPI_result_e SwitchApplicationInternal(string command, int timeoutInSeconds, ref string message)
        {
            TAPI_result_e result = TAPI_result_e.OK;


            // Detach before switching; if it fails, the library is reopened and Detach is tried
            // once more.
            if (TapilanWrapper.IsAttached)
            {
                result = TapilanWrapper.Detach();
                if (result != TAPI_result_e.OK)
                {
                    result = TapilanWrapper.LibReopen();
                    if (result == TAPI_result_e.OK)
                        result = TapilanWrapper.Detach();
                }

            }

            // The switch gets the same single reopen-and-retry; the library is then reopened again
            // after every successful switch, before Attach.
            if (result == TAPI_result_e.OK)
            {
                result = TapilanWrapper.switchApplication(command);
                if (result != TAPI_result_e.OK)
                {
                    result = TapilanWrapper.LibReopen();
                    if (result == TAPI_result_e.OK)
                        result = TapilanWrapper.switchApplication(command);
                }
            }
            if (result == TAPI_result_e.OK)
            {
                result = TapilanWrapper.LibReopen();
            }
            if (result == TAPI_result_e.OK)
            {
                // Cleared before Attach so that only a callback after this Attach ends the wait
                // below.
                this._switched = false;
                result = TapilanWrapper.Attach(command, new callback_ReadFrame(callBack_connect), new List<string>() { "/dev/car/signals.pgm" });
            }


            // Any earlier failure (detach, switch, reopen or attach) reaches this branch and is
            // reported with the "Error in Attach" text.
            if (result != TAPI_result_e.OK)
            {
                message = message + "Error in Attach:  " + result.ToString() + Environment.NewLine;
                if (_checkCoreDump && result == TAPI_result_e.CoreDumpException)
                {
                    TapilanWrapper.CoreDump();
                    message = message + "system in core dump , .dmp  file in " + CoreCatcher.CorePath;
                }
            }
            else
            {
                DateTime now = DateTime.Now;

                TAPI_status_e status = TAPI_status_e.OK;

                TAPI_result_e res;

                // Polls every 100 ms, so the default 80 s allows about 800 passes. A core dump
                // sets _switched to leave the loop and carries CoreDumpException out in result.
                while (!this._switched && (DateTime.Now - now).TotalSeconds < timeoutInSeconds)
                {
                    if (_checkCoreDump)
                    {
                        res = TapilanWrapper.getStatus(ref status);
                        if (res == TAPI_result_e.CoreDumpException)
                        {
                            TapilanWrapper.CoreDump();
                            message = message + "system in core dump , .dmp  file in " + CoreCatcher.CorePath;
                            result = TAPI_result_e.CoreDumpException;
                            this._switched = true;
                        }
                    }

                    Thread.Sleep(100);


                }


                // Timeout without a callback: the result becomes SwitchApplicationExceptions and
                // the Detach return is ignored.
                if (!this._switched)
                {
                    result = TAPI_result_e.SwitchApplicationExceptions;
                    TAPI_result_e resDetach;
                    resDetach = TapilanWrapper.Detach();
                    message = message + "Error in reconnect after switch" + Environment.NewLine;
                }
                else
                {
                    // result holds CoreDumpException if a core dump was found during the wait, and
                    // then Detach is skipped.
                    if (result != TAPI_result_e.CoreDumpException)
                    {
                        result = TapilanWrapper.Detach();
                        if (result != TAPI_result_e.OK)
                        {
                            message = message + "Detach error: " + result.ToString();
                        }
                    }


                    // The Detach result is overwritten by the ps call below, so a Detach error
                    // survives only in message.
                    string ps = string.Empty;


                    if (result != TAPI_result_e.CoreDumpException)
                    {
                        result = this.ps(ref ps);

                        // The running application name must equal command exactly; a mismatch
                        // fails the attempt even when ps returned OK.
                        if (ps != command)
                            result = TAPI_result_e.SwitchApplicationExceptions;
                    }
                }




            }

            return result;

        }

        /// <summary>
        /// Retries run only if the first attempt fails, and that first failure is never counted.
        /// With SwitchAppRetries = 3 the STRICT threshold is ceil(3/2) = 2: OK, OK stops after two
        /// retries with OK; OK, fail, fail gives a count of 1 and returns Exceptions. FORGIVING
        /// returns the last retry's result. With SwitchAppRetries = 0 the threshold is 0, so the
        /// first failure is returned unchanged.
        /// </summary>
        public TAPI_result_e SwitchApplication(string command, int timeoutInSeconds, ref string message)
        {
            TAPI_result_e result = SwitchApplicationInternal(command, timeoutInSeconds, ref message);
            if (result != TAPI_result_e.OK)
            {
                int countSwitchOk = 0;

                for (int i = 0; i < SwitchAppRetries; i++)
                {
                    result = SwitchApplicationInternal(command, timeoutInSeconds, ref message);

                    if (SwitchAppBehavior == Behavior_e.FORGIVING && result == TAPI_result_e.OK)
                        break;

                    if (SwitchAppBehavior == Behavior_e.STRICT)
                    {
                        countSwitchOk += (result == TAPI_result_e.OK ? 1 : 0);

                        if (countSwitchOk >= Math.Ceiling((double)SwitchAppRetries / 2))
                            break;
                    }

                }

                // The break always follows an OK increment, so a STRICT run that reached the
                // threshold already holds OK in result.
                if (countSwitchOk < Math.Ceiling((double)SwitchAppRetries / 2) && SwitchAppBehavior == Behavior_e.STRICT)
                    result = TAPI_result_e.Exceptions;

            }

            return result;



        }

        /// <summary>
        /// Reads the current application and switches to it again, with 80 s, no retry policy and
        /// no message returned.
        /// </summary>
        public TAPI_result_e SwitchPresentApplication()
        {

            string message = string.Empty;
            string ps = string.Empty;

            TAPI_result_e result = this.ps(ref ps);
            if (result == TAPI_result_e.OK)
                result = SwitchApplicationInternal(ps, 80, ref message);

            return result;
        }

        /// <summary>
        /// Swaps the given retries and behavior into the static fields for this call and restores
        /// the previous values afterward.
        /// </summary>
        public TAPI_result_e SwitchApplication(string command, int timeoutInSeconds, ref string message, int retries, Behavior_e behavior)
        {
            Behavior_e prevBehavior = SwitchAppBehavior;
            int prevRetries = SwitchAppRetries;

            SwitchAppRetries = retries;
            SwitchAppBehavior = behavior;

            TAPI_result_e result = SwitchApplication(command, timeoutInSeconds, ref message);

            SwitchAppBehavior = prevBehavior;
            SwitchAppRetries = prevRetries;

            return result;
        }



        /// <summary>
        /// This function sends an EyeSphereRequest -> AWS  caring of the result returned by the "GetStatus"
        /// </summary>
        public TAPI_result_e SwitchDefaultApplication(ref string ack)
        {
            string message = null;


            return SwitchDefaultApplication(ref ack, 20, ref message);
        }

        /// <summary>
        /// This function sends an EyeSphereRequest -> AWS caring of the result returned by the "GetStatus"
        /// </summary>
        public TAPI_result_e SwitchDefaultApplication(ref string ack, int timeoutInSeconds, ref string message)

        {
            // Detach here has no reopen retry. The ps value read below is not used; only its
            // result gates the request.
            TAPI_result_e result = TAPI_result_e.OK;

            string ps = string.Empty;

            if (TapilanWrapper.IsAttached)
            {
                result = TapilanWrapper.Detach();
            }

            if (result == TAPI_result_e.OK)
            {
                result = this.ps(ref ps);
            }

            // The request sent is the fixed name "AWS2", which is also the application that is
            // attached to later.
            string expectedPs = "AWS2";

            Console.WriteLine(Environment.NewLine + expectedPs + Environment.NewLine);

            if (result == TAPI_result_e.OK)
            {
                result = TapilanWrapper.eyeSphereCommand(expectedPs, ref ack);

                // Only the exact reply "ACK" counts; any other reply is mapped to Exceptions,
                // which excludes the retry below.
                if (ack != "ACK")
                {
                    result = TAPI_result_e.Exceptions;
                }
            }

            // Reached by any failure other than a refused ack, including an earlier Detach or ps
            // failure, in which case the request is sent for the first time here. The LibReopen
            // return is ignored.
            if (result != TAPI_result_e.OK && result != TAPI_result_e.Exceptions)
            {
                TapilanWrapper.LibReopen();

                result = TapilanWrapper.eyeSphereCommand(expectedPs, ref ack);

                if (ack != "ACK")
                {
                    result = TAPI_result_e.Exceptions;
                }


            }


            Thread.Sleep(2000);

            if (result == TAPI_result_e.OK)
            {
                // Cleared before the ps poll rather than just before Attach.
                this._switched = false;
                DateTime now = DateTime.Now;
                string psD;
                // Polls "ps" until it answers, reopening the library between tries. If the time
                // runs out, result holds the last LibReopen return, so Attach still runs when that
                // reopen succeeded. A timeout of 0 or less skips the loop with result still OK.
                while ((DateTime.Now - now).TotalSeconds < timeoutInSeconds)
                {
                    psD = null;
                    result = TapilanWrapper.eyeSphereCommand("ps", ref psD);
                    if (result == TAPI_result_e.OK)
                        break;

                    result = TapilanWrapper.LibReopen();

                    Thread.Sleep(100);

                }
            }


            // An earlier failure is reported as "Error in Attach"; a failing Attach itself adds
            // nothing to message.
            if (result == TAPI_result_e.OK)
                result = TapilanWrapper.Attach(expectedPs, new callback_ReadFrame(callBack_connect), new List<string>() { "/dev/car/signals.pgm" });
            else
                message = message + "Error in Attach:  " + result.ToString() + Environment.NewLine;

            if (result == TAPI_result_e.OK)
            {
                DateTime now = DateTime.Now;

                while (!this._switched && (DateTime.Now - now).TotalSeconds < timeoutInSeconds)
                {
                    Thread.Sleep(100);
                }

                // No callback in time: the result becomes SwitchApplicationExceptions and the
                // Detach return is ignored.
                if (!this._switched)
                {
                    result = TAPI_result_e.SwitchApplicationExceptions;
                    var resDetach = TapilanWrapper.Detach();
                    message = message + "Error in reconnect after eyeSphere Command" + Environment.NewLine;
                }
                else
                {

                    result = TapilanWrapper.Detach();
                    if (result != TAPI_result_e.OK)
                    {
                        message = message + "Detach error: " + result.ToString();
                    }

                }
            }

            return result;
        }


        /// <summary>
        /// This function returns the right ps and the right TAPI_resulte_e over time caring the GetStatus refactoring the eyeSpherecommand
        /// </summary>
        /// <param name="ps">output param that represent the current application</param>
        /// <returns>TAPI_result_e</returns>
        public TAPI_result_e ps(ref string ps)
        {
            return this.ps(ref ps, 20);
        }

        /// <summary>
        /// This function returns the right ps and the right TAPI_resulte_e over time caring the GetStatus refactoring the eyeSpherecommand
        /// </summary>
        /// <param name="ps">output param that represent the current application</param>
        /// <param name="timeoutInSeconds">can be choose by user </param>
        /// <returns>TAPI_result_e</returns>
        public TAPI_result_e ps(ref string ps, int timeoutInSeconds)
        {
            // One immediate try. After that, each loop pass reopens the library, waits 100 ms,
            // retries, then waits 900 ms, so 20 s gives about 20 retries. ps receives psResult
            // even when the returned result is a failure.
            string psResult = string.Empty;
            TAPI_result_e result = TapilanWrapper.eyeSphereCommand("ps", ref psResult);


            if (result == TAPI_result_e.OK)
            {
                ps = psResult;
                return result;
            }
            // The deadline is checked before each pass, so a zero timeout may still allow one pass
            // and a negative one allows none.
            DateTime now = DateTime.Now.AddSeconds(timeoutInSeconds);

            while (now >= DateTime.Now)
            {
                this.TapilanWrapper.LibReopen();
                Thread.Sleep(100);
                result = TapilanWrapper.eyeSphereCommand("ps", ref psResult);
                if (result == TAPI_result_e.OK)
                    break;


                Thread.Sleep(900);

            }
            ps = psResult;
            return result;
        }

        /// <summary>
        /// This function returns the right EyeSphereCommand answer and the right TAPI_resulte_e over time caring the GetStatus refactoring the eyeSpherecommand
        /// </summary>
        /// <param name="command">command to send</param>
        /// <param name="reply">output param that represent the command answer</param>
        /// <param name="timeoutInSeconds">can be choose by user </param>
        /// <returns>TAPI_result_e</returns>
        public TAPI_result_e EyeSphereCommand(string command, ref string reply, int timeoutInSeconds)
        {
            // Same retry pattern as ps: one direct try, then about one reopen and retry per second
            // until the deadline. reply is assigned even on failure.
            string replyTmp = string.Empty;
            TAPI_result_e result = TapilanWrapper.eyeSphereCommand(command, ref replyTmp);


            if (result == TAPI_result_e.OK)
            {
                reply = replyTmp;
                return result;
            }
            DateTime now = DateTime.Now.AddSeconds(timeoutInSeconds);

            while (now >= DateTime.Now)
            {
                this.TapilanWrapper.LibReopen();
                Thread.Sleep(100);
                result = TapilanWrapper.eyeSphereCommand(command, ref replyTmp);
                if (result == TAPI_result_e.OK)
                    break;


                Thread.Sleep(900);

            }
            reply = replyTmp;
            return result;
        }

        /// <summary>
        /// This function reset the ECU and then attach to AWS refactoring the eyeSpherecommand
        /// </summary>
        /// <param name="timeoutInSeconds">can be choose by user </param>
        /// <param name="message">output param that collects the error messages</param>
        /// <returns>TAPI_result_e</returns>
        public TAPI_result_e Reset(int timeoutInSeconds, ref string message)
        {
            // Detach and reset each get one reopen-and-retry on failure.
            TAPI_result_e result = TAPI_result_e.OK;


            if (TapilanWrapper.IsAttached)
            {
                result = TapilanWrapper.Detach();
                if (result != TAPI_result_e.OK)
                {
                    result = TapilanWrapper.LibReopen();
                    if (result == TAPI_result_e.OK)
                        result = TapilanWrapper.Detach();
                }

            }

            if (result == TAPI_result_e.OK)
            {
                result = TapilanWrapper.reset();
                if (result != TAPI_result_e.OK)
                {
                    result = TapilanWrapper.LibReopen();
                    if (result == TAPI_result_e.OK)
                        result = TapilanWrapper.reset();
                }
            }
            // The 5 s pause runs even when the reset failed.
            Thread.Sleep(5000);
            if (result == TAPI_result_e.OK)
            {
                this._switched = false;
                DateTime now = DateTime.Now;
                // do-while makes at least one Attach to "AWS2" even with a zero timeout, and
                // reopens the library after each failed Attach.
                do
                {
                    result = TapilanWrapper.Attach("AWS2", new callback_ReadFrame(callBack_connect), new List<string>() { "/dev/car/signals.pgm" });
                    if (result != TAPI_result_e.OK)
                        TapilanWrapper.LibReopen();
                    Thread.Sleep(100);
                } while (result != TAPI_result_e.OK && (DateTime.Now - now).TotalSeconds < timeoutInSeconds) ;
            }


            if (result != TAPI_result_e.OK)
            {
                message += "Error in Attach:  " + result.ToString() + Environment.NewLine;
            }
            else
            {
                // The callback wait starts a new timeout window, so the total can reach twice
                // timeoutInSeconds plus the 5 s pause.
                DateTime now = DateTime.Now;

                while (!this._switched && (DateTime.Now - now).TotalSeconds < timeoutInSeconds)
                {
                    Thread.Sleep(100);
                }

                // No callback in time: the result becomes SwitchApplicationExceptions and the
                // Detach return is ignored.
                if (!this._switched)
                {
                    result = TAPI_result_e.SwitchApplicationExceptions;
                    TAPI_result_e resDetach;
                    resDetach = TapilanWrapper.Detach();
                    message += "Error in reconnect after switch" + Environment.NewLine;
                }
                else
                {
                    result = TapilanWrapper.Detach();
                    if (result != TAPI_result_e.OK)
                    {
                        message += "Detach error: " + result.ToString();
                    }
                }
            }

            return result;
        }

    }
}
