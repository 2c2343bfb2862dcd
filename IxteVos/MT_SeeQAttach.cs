/*
 * Opens TAPILAN attach sessions that deliver device files and turns each delivered set of files
 * into typed callbacks. The files are camera images, a signals text file, CAN channel dumps, a
 * texture file, log files and peripheral test files. Each public attach method drops the current
 * session, stores the caller's callbacks in fields, and calls Attach with a list of file names and
 * one of the private handlers. That handler later receives a dictionary from file name to bytes
 * and passes decoded results to the stored callbacks. Image and log attaches first call
 * SwitchApplicationAttach, which reads the application settings through ps, adds any missing image
 * or log options and restarts the application with the edited string. Stored callback fields are
 * never cleared, so each one keeps its last value across sessions.
 */
using AlvoMex;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;
using TAPILAN;
using TAPILAN.Structs;

namespace IxteVos
{
    /// <summary>
    /// Holds the callback fields and file paths shared between the attach methods and the frame
    /// handlers. TapilanWrapper is inherited from IxteVo_SeeQ.
    /// </summary>
    public class MT_SeeQAttach : IxteVo_SeeQ
    {
        /// <summary>
        /// Receives a decoded grey image from GetImage, once for each frame that holds one of the
        /// default image files.
        /// </summary>
        public delegate void callback_ReadImage(Bitmap image);
        /// <summary>
        /// The callback slots below are filled by the attach methods just before Attach and read by
        /// the private handlers. None is reset on detach, so a later session of another kind leaves
        /// earlier callbacks in place.
        /// </summary>
        private callback_ReadImage _cb_getImage = null;
        /// <summary>
        /// Receives the frame's file dictionary after GetImageAndLogs has removed the image
        /// entries.
        /// </summary>
        private callback_ReadFrame _cb_getLogs = null;
        public delegate void callback_GetSignals(Dictionary<SignalType_e, ISignal> dictionarySignals);
        private callback_GetSignals _cb_getSignals = null;
        public delegate void callback_GetCanMessages(byte[] canMessage);
        private callback_GetCanMessages _cb_getCanMessages = null;
        public delegate void callback_GetFile(byte[] File);
        private callback_GetFile _cb_getRawTextureFile = null;
        /// <summary>
        /// AttachToPeripheralTest hands one callback of this kind to each test object it builds.
        /// </summary>
        public delegate void callback_PeripheralTest(IxteVo.PeripheralTest.PeripheralTest test);
        private callback_PeripheralTest _cb_PeripheralTest;

        /// <summary>
        /// Rebuilt on every AttachToPeripheralTest call. GetPeripheralTest feeds each delivered
        /// frame to every entry in creation order.
        /// </summary>
        private List<IxteVo.PeripheralTest.PeripheralTest> _peripheralTestList;
        /// <summary>
        /// Default image files. GetImage searches only this list, in this order, so the first entry
        /// wins when both files arrive in one frame.
        /// </summary>
        private List<string> _imageFilesName = new List<string> { "/proc/prepsys/TextureExp0_ltm_pyr_L0.pgm", "/proc/prepsys/IMG1_ltm_pyr_L0.pgm" };        
		/// <summary>
		/// Text file that GetSignals parses line by line.
		/// </summary>
		private string _signalsFileName = "/dev/car/signals.pgm";
		/// <summary>
		/// These four CAN paths are the only ones AttachToCanMessagesAllChannels can request, and
		/// GetCanMessagesAllChannels scans them in this fixed order.
		/// </summary>
		private string _CanMessagesChannel0ReadFileName = "/dev/can/read0.can";
		private string _CanMessagesChannel1ReadFileName = "/dev/can/read1.can";
        private string _CanMessagesChannel0WriteFileName = "/dev/can/write0.can";
        private string _CanMessagesChannel1WriteFileName = "/dev/can/write1.can";
        private string _TextureExpFileName = "/dev/cam/TextureExp.pgm";
        private List<string> _GSMFilesName = new List<string>() { "/dev/log/GSM", "/dev/log/GSMTest"};
		private List<string> _GPSFilesName = new List<string>() {
			"/dev/gps/read1.nmea",
			"/dev/gps/read1.utc",
			"/dev/gps/read1.pps",
			"/dev/uart/read1.uart" };
		private List<string> _GyroFilesName = new List<string>() { "/dev/gyro/LSM6DSL.gyro" };
		private List<string> _GSensorFilesName = new List<string>();

		/// <summary>
		/// Handed to the MT_EyeSphereCommand that SwitchApplicationAttach creates on each call. It
		/// stays false with the one-argument constructor.
		/// </summary>
		private bool _checkCoreDump = false;
        /// <summary>
        /// Set by callBack_connect.
        /// </summary>
        private bool _switched;

        /// <summary>
        /// Stores the wrapper that the attach and detach calls use. Core-dump checking stays off.
        /// </summary>
        public MT_SeeQAttach(ITAPILAN_Wrapper tw)
        {
            TapilanWrapper = tw;
        }

        /// <summary>
        /// checkCoreDump reaches every MT_EyeSphereCommand that SwitchApplicationAttach builds.
        /// </summary>
        public MT_SeeQAttach(ITAPILAN_Wrapper tw, bool checkCoreDump)
        {
            TapilanWrapper = tw;
            _checkCoreDump = checkCoreDump;
        }

        /// <summary>
        /// force selects ForceDetach instead of the normal Detach, and the wrapper's result is
        /// returned unchanged.
        /// </summary>
        public TAPI_result_e Detach(bool force = false)
        {
            TAPI_result_e ans;

            if (force == true)
            {
                ans = TapilanWrapper.ForceDetach();
            }
            else
            {
                ans = TapilanWrapper.Detach();
            }

            return ans;
        }

        /// <summary>
        /// Enables both image and log output in the application, then opens one session that
        /// delivers the images and the signals file together. If the switch fails, the callbacks
        /// are not stored and nothing is attached.
        /// </summary>
        public TAPI_result_e AttachToVideoAndSignals(callback_ReadImage getImage,
                                                    callback_GetSignals getSignals,
                                                    string command, List<string> imageFilesName)
        {
            TAPI_result_e ans = TAPI_result_e.RES_SUCCESS;

            ans = SwitchApplicationAttach(true, true);

            if (ans == TAPI_result_e.RES_SUCCESS)
            {
                _cb_getImage = getImage;
                _cb_getSignals = getSignals;
                // Copies imageFilesName so the caller's list is not changed, then adds the signals
                // file after the image names.
                List<string> temp = new List<string>(imageFilesName) { _signalsFileName};
                // getImageAndSignals is registered here, so both callbacks stored above are
                // called by this session.
                ans = TapilanWrapper.Attach("AWS2", getImageAndSignals, temp, null);
            }

            return ans;
        }

        /// <summary>
        /// Uses the two default image files.
        /// </summary>
        public TAPI_result_e AttachToVideoAndSignals(callback_ReadImage getImage, callback_GetSignals getSignals)
        {
            return AttachToVideoAndSignals(getImage, getSignals, "AWS2", _imageFilesName);
        }

        /// <summary>
        /// Switches the application for images only, detaches if a session is still open, then
        /// attaches GetImage. When a session was open, the Detach result replaces the switch result
        /// and decides whether the attach happens.
        /// </summary>
        public TAPI_result_e AttachToVideo(callback_ReadImage getImage, string command, List<string> imageFilesName, callback_CommunicationError cb_error = null)
        {
            TAPI_result_e ans = TAPI_result_e.RES_SUCCESS;

            ans = SwitchApplicationAttach(true, false);

            if (TapilanWrapper.IsAttached)
            {
                ans = TapilanWrapper.Detach();
            }
            
            if (ans == TAPI_result_e.RES_SUCCESS)
            {
                _cb_getImage = getImage;
                // imageFilesName only chooses which files are requested. GetImage still looks up
                // images by the names in _imageFilesName.
                ans = TapilanWrapper.Attach("AWS2", GetImage, imageFilesName, cb_error);
            }

            return ans;
        }

        public TAPI_result_e AttachToVideo(callback_ReadImage getImage, callback_CommunicationError cb_error = null)
        {
            return AttachToVideo(getImage, "AWS2", _imageFilesName, cb_error);
        }

        public TAPI_result_e AttachToSignals(callback_GetSignals getSignals)
        {
            return AttachToSignals("AWS2", getSignals);
        }

        /// <summary>
        /// Attaches GetSignals to the signals file under the caller's command, without calling
        /// SwitchApplicationAttach first.
        /// </summary>
        public TAPI_result_e AttachToSignals(string command, callback_GetSignals getSignals)
        {
            TAPI_result_e ans = TAPI_result_e.RES_SUCCESS;

            if (TapilanWrapper.IsAttached)
            {
                ans = TapilanWrapper.Detach();
                // Recovery path: when Detach fails, the online link is closed and the library is
                // closed and reopened. Detach is then tried once more, and that second result
                // decides whether to attach.
                if (ans != TAPI_result_e.RES_SUCCESS)
                {
                    TapilanWrapper.closeOnline();
                    TapilanWrapper.libClose(true);
                    TapilanWrapper.LibReopen();
                    ans = TapilanWrapper.Detach();
                }
            }

            if (ans == TAPI_result_e.RES_SUCCESS)
            {
                _cb_getSignals = getSignals;
                List<string> temp = new List<string>() { _signalsFileName };
                ans = TapilanWrapper.Attach(command, GetSignals, temp);
            }

            return ans;
        }

        /// <summary>
        /// Builds one test object per dictionary entry, requests the union of their files in a
        /// single session, and fans every frame out to all tests. Every key must be one of the six
        /// handled types, because any other key leaves test null and reading test.FilesName then
        /// throws.
        /// </summary>
        public TAPI_result_e AttachToPeripheralTest(Dictionary<IxteVo.PeripheralTest.PeripheralType_e, callback_PeripheralTest> peripheralTypeList)
        {
            TAPI_result_e ans = TAPI_result_e.RES_SUCCESS;

            if (TapilanWrapper.IsAttached)
            {
                ans = TapilanWrapper.Detach();
            }

            if (ans == TAPI_result_e.RES_SUCCESS)
            {
                // Replaced before the attach, so tests from an earlier call stop receiving frames
                // even if this attach fails.
                _peripheralTestList = new List<IxteVo.PeripheralTest.PeripheralTest>();
                List<string> connectedFilesName = new List<string>();
                
                foreach (KeyValuePair<IxteVo.PeripheralTest.PeripheralType_e, callback_PeripheralTest> kvp in peripheralTypeList)
                {
                    List<string> testFileNames = new List<string>();
                    IxteVo.PeripheralTest.PeripheralTest test = null;

                    switch (kvp.Key)
                    {
                        case IxteVo.PeripheralTest.PeripheralType_e.GPS:
                            test = new IxteVo.PeripheralTest.GPSTest(kvp.Value);
                            break;
                        case IxteVo.PeripheralTest.PeripheralType_e.GSM:
                            test = new IxteVo.PeripheralTest.GSMTest(kvp.Value);
                            break;
                        case IxteVo.PeripheralTest.PeripheralType_e.Gyro:
                            test = new IxteVo.PeripheralTest.GyroTest(kvp.Value);
                            break;
                        case IxteVo.PeripheralTest.PeripheralType_e.GSensor:
                            test = new IxteVo.PeripheralTest.Gsensor(kvp.Value);
                            break;
                        case IxteVo.PeripheralTest.PeripheralType_e.Temperature:
                            test = new IxteVo.PeripheralTest.TemparatureSensor(kvp.Value);
                            break;
                        case IxteVo.PeripheralTest.PeripheralType_e.MTFV:
                            test = new IxteVo.PeripheralTest.MTFVTest(kvp.Value);
                            break;
                    }
                    _peripheralTestList.Add(test);

                    // Removes duplicate file names across tests. If two tests both need the same
                    // file, it is requested once, and GetPeripheralTest gives the same text to
                    // both tests.
                    foreach (string fileName in test.FilesName)
                    {
                        if (connectedFilesName.Contains(fileName) == false)
                        {
                            connectedFilesName.Add(fileName);
                        }
                    }
                }

                // Logs must be enabled, and the image settings are left as they are.
                ans = SwitchApplicationAttach(false, true);

                if (ans == TAPI_result_e.RES_SUCCESS)
                {
                    // All tests share one session whose handler is GetPeripheralTest.
                    ans = TapilanWrapper.Attach("AWS2", GetPeripheralTest, connectedFilesName);
                }

                if (ans == TAPI_result_e.RES_SUCCESS)
                {
                    // Static start time shared by all tests, set only after a successful attach.
                    IxteVo.PeripheralTest.PeripheralTest.StartTime = DateTime.Now;
                }
            }

            return ans;
        }

        /// <summary>
        /// Runs the same detach-and-recover sequence as AttachToSignals, then opens one session for
        /// the texture file, handled by GetTextureExpFile.
        /// </summary>
        public TAPI_result_e AttachToTextureFile(callback_GetFile getFile)
        {
            TAPI_result_e ans = TAPI_result_e.RES_SUCCESS;

            if (TapilanWrapper.IsAttached)
            {
                ans = TapilanWrapper.Detach();
                if (ans != TAPI_result_e.RES_SUCCESS)
                {
                    TapilanWrapper.closeOnline();
                    TapilanWrapper.libClose(true);
                    TapilanWrapper.LibReopen();
                    ans = TapilanWrapper.Detach();
                }
            }

            if (ans == TAPI_result_e.RES_SUCCESS)
            {
                _cb_getRawTextureFile = getFile;
                List<string> temp = new List<string>() { _TextureExpFileName};
                string command = "AWS2";

                ans = TapilanWrapper.Attach(command, GetTextureExpFile, temp);
            }

            return ans;
        }

        /// <summary>
        /// Requests only the channel 0 read file, handled by GetCanMessagesChannel0.
        /// </summary>
        public TAPI_result_e AttachToCanMessages(callback_GetCanMessages getCanMessages)
        {
            TAPI_result_e ans = TAPI_result_e.RES_SUCCESS;

            if (TapilanWrapper.IsAttached)
            {
                ans = TapilanWrapper.Detach();
                if (ans != TAPI_result_e.RES_SUCCESS)
                {
                    TapilanWrapper.closeOnline();
                    TapilanWrapper.libClose(true);
                    TapilanWrapper.LibReopen();
                    ans = TapilanWrapper.Detach();
                }
            }

            if (ans == TAPI_result_e.RES_SUCCESS)
            {
                _cb_getCanMessages = getCanMessages;
                List<string> temp = new List<string>() { _CanMessagesChannel0ReadFileName};
                string command = "AWS2";

                ans = TapilanWrapper.Attach(command, GetCanMessagesChannel0, temp);
            }

            return ans;
        }

        public TAPI_result_e AttachToCanMessagesAllChannels(callback_GetCanMessages getCanMessages, List<CanChannel_e> canChannels)
        {
            string command = "AWS2";
            return AttachToCanMessagesAllChannels(command, getCanMessages, canChannels);
        }

        /// <summary>
        /// Builds the request list in the fixed order READ_0, READ_1, WRITE_0, WRITE_1, whatever
        /// order canChannels has. A repeated entry adds its file only once, and an empty
        /// canChannels attaches with no files.
        /// </summary>
        public TAPI_result_e AttachToCanMessagesAllChannels(string command, callback_GetCanMessages getCanMessages, List<CanChannel_e> canChannels)
        {
            TAPI_result_e ans = TAPI_result_e.RES_SUCCESS;

            if (TapilanWrapper.IsAttached)
            {
                ans = TapilanWrapper.Detach();
                if (ans != TAPI_result_e.RES_SUCCESS)
                {
                    TapilanWrapper.closeOnline();
                    TapilanWrapper.libClose(true);
                    TapilanWrapper.LibReopen();
                    ans = TapilanWrapper.Detach();
                }
            }

            if (ans == TAPI_result_e.RES_SUCCESS)
            {
                _cb_getCanMessages = getCanMessages;
                List<string> temp = new List<string>();
                if (canChannels.Contains(CanChannel_e.READ_0))
                { temp.Add(_CanMessagesChannel0ReadFileName); }
                if (canChannels.Contains(CanChannel_e.READ_1))
                { temp.Add(_CanMessagesChannel1ReadFileName); }
                if (canChannels.Contains(CanChannel_e.WRITE_0))
                { temp.Add(_CanMessagesChannel0WriteFileName); }
                if (canChannels.Contains(CanChannel_e.WRITE_1))
                { temp.Add(_CanMessagesChannel1WriteFileName); }

                ans = TapilanWrapper.Attach(command, GetCanMessagesAllChannels, temp);
            }

            return ans;
        }

        /// <summary>
        /// Enables logs, or restarts the application anyway when forceSwitchApp is true, then
        /// attaches the caller's cb directly to the files through TAPILAN_Wrapper.Instance. No
        /// callback field is stored.
        /// </summary>
        public TAPI_result_e AttachToLog(callback_ReadFrame cb, List<string> files, callback_CommunicationError cb_error = null, bool forceSwitchApp = false)
        {
            TAPI_result_e rc = SwitchApplicationAttach(false, true, forceSwitchApp);

            if (rc == TAPI_result_e.RES_SUCCESS)
            {
                rc = TAPILAN_Wrapper.Instance.Attach("AWS2", cb, files, cb_error);
            }
            return rc;
        }

        /// <summary>
        /// Opens one session for the caller's log files plus the default images. GetImageAndLogs
        /// splits each frame between the two callbacks.
        /// </summary>
        public TAPI_result_e AttachToVideoAndLogs(callback_ReadImage getImage,
            callback_ReadFrame getLogs,
            List<string> files,
            callback_CommunicationError cb_error = null,
            bool forceSwitchApp = false)
        {
            TAPI_result_e ans;

            // forceSwitchApp makes SwitchApplicationAttach restart the application even when the
            // settings already contain both options.
            ans = SwitchApplicationAttach(true, true, forceSwitchApp);

            if (ans == TAPI_result_e.RES_SUCCESS)
            {
                _cb_getImage = getImage;
                _cb_getLogs = getLogs;
                // The copy keeps the caller's list intact. Log files come first and image names
                // after them.
                List<string> temp = new List<string>(files);
                temp.AddRange(_imageFilesName);
                ans = TapilanWrapper.Attach("AWS2", GetImageAndLogs, temp, cb_error);
            }

            return ans;
        }

        /// <summary>
        /// Both handlers only read the dictionary and remove nothing, so each one sees every
        /// delivered file.
        /// </summary>
        private void getImageAndSignals(Dictionary<string, byte[]> files)
        {
            GetImage(files);
            GetSignals(files);
        }

        /// <summary>
        /// Decodes the first default image present as a PixelMap grey map and passes a new Bitmap
        /// to _cb_getImage. A frame without an image produces no call. Any exception, including one
        /// thrown by the callback, is caught and dropped, so a bad frame is skipped without notice.
        /// </summary>
        private void GetImage(Dictionary<string, byte[]> files)
        {
            try
            {
                byte[] imgRaw = null;
                foreach (string fileName in _imageFilesName)
                {
                    if (files.ContainsKey(fileName))
                    {
                        imgRaw = files[fileName];
                        break;
                    }
                }

                if (imgRaw != null)
                {
                    MemoryStream memImage = new MemoryStream(imgRaw);
                    try
                    {
                        // PixelMap parses the raw image bytes. Its grey map is drawn onto a new
                        // Bitmap of the same size, so the callback gets that Bitmap rather than
                        // pixelMap.GreyMap itself.
                        PixelMap pixelMap = new PixelMap(memImage);
                        Bitmap bmp = new Bitmap(pixelMap.GreyMap.Width, pixelMap.GreyMap.Height);
                        Graphics gr = Graphics.FromImage(bmp);
                        gr.DrawImage(pixelMap.GreyMap, 0, 0);
                        // Rotate180FlipX has the same net effect as RotateNoneFlipY: top and
                        // bottom rows swap, while left and right stay in place.
                        bmp.RotateFlip(RotateFlipType.Rotate180FlipX);
                        _cb_getImage(bmp);
                    }
                    catch (Exception e)
                    {
                        e.ToString();
                    }
                }
            }
            catch (Exception e)
            {
                e.ToString();
            }
        }

        /// <summary>
        /// GetImage first runs on the full dictionary. The image entries are then removed from that
        /// same dictionary, so _cb_getLogs sees only the other files. For example, a frame with one
        /// image and two log files reaches the log callback with just the two log files.
        /// </summary>
        private void GetImageAndLogs(Dictionary<string, byte[]> files)
        {
            GetImage(files);
            foreach (string fileName in _imageFilesName)
            {
                if (files.ContainsKey(fileName))
                {
                    files.Remove(fileName);
                }
            }
            _cb_getLogs(files);
        }

        /// <summary>
        /// Calls _cb_getCanMessages once for each channel file present, in the fixed list order. A
        /// frame holding READ_0 and WRITE_1 therefore gives two calls, and the callback gets the
        /// bytes without the channel name. The 240-byte buffer is replaced by the delivered array,
        /// so the callback receives that array at its delivered length.
        /// </summary>
        private void GetCanMessagesAllChannels(Dictionary<string, byte[]> files)
        {
            byte[] GetCanMessages = new byte[240];
            string value = string.Empty;
            List<string> GetCanMessagesChannels = new List<string> {_CanMessagesChannel0ReadFileName,
                _CanMessagesChannel1ReadFileName,
                _CanMessagesChannel0WriteFileName,
                _CanMessagesChannel1WriteFileName};
            foreach (string filename in GetCanMessagesChannels)
            {
                if (files.ContainsKey(filename))
                {
                    if (GetCanMessages.Length != files[filename].Length)
                        Array.Resize(ref GetCanMessages, files[filename].Length);
                    GetCanMessages = files[filename];
                    _cb_getCanMessages(GetCanMessages);
                }
            }
        }

        /// <summary>
        /// The callback runs on every frame. If the channel 0 file is missing, it receives a new
        /// 240-byte array of zeros.
        /// </summary>
        private void GetCanMessagesChannel0(Dictionary<string, byte[]> files)
        {
            byte[] GetCanMessages = new byte[240];
            string value = string.Empty;
            if (files.ContainsKey(_CanMessagesChannel0ReadFileName))
            {
                if (GetCanMessages.Length != files[_CanMessagesChannel0ReadFileName].Length)
                    Array.Resize(ref GetCanMessages, files[_CanMessagesChannel0ReadFileName].Length);
                GetCanMessages = files[_CanMessagesChannel0ReadFileName];
            }
            _cb_getCanMessages(GetCanMessages);
        }

        /// <summary>
        /// Passes on the texture bytes as delivered, or a new one-byte array holding zero when the
        /// file is missing from the frame. The callback runs on every frame.
        /// </summary>
        private void GetTextureExpFile(Dictionary<string, byte[]> files)
        {
            byte[] GetFile = new byte[1];
            if (files.ContainsKey(_TextureExpFileName))
            {
                if (GetFile.Length != files[_TextureExpFileName].Length)
                    Array.Resize(ref GetFile, files[_TextureExpFileName].Length);
                GetFile = files[_TextureExpFileName];
            }
            _cb_getRawTextureFile(GetFile);
        }

        /// <summary>
        /// Parses the ASCII signals text into one ISignal for each recognised line of the form
        /// "#name = value". Each signal is stamped with the most recent #frameID value seen above
        /// it, starting from 0, so a frame ID line must come before the signals it tags.
        /// </summary>
        private void GetSignals(Dictionary<string, byte[]> files)
        {
            Dictionary<SignalType_e, ISignal> dictionarySignals = new Dictionary<SignalType_e, ISignal>();
            string signalsString = string.Empty;
            if (files.ContainsKey(_signalsFileName))
            {
                signalsString = Encoding.ASCII.GetString(files[_signalsFileName]);
            }

            uint frameIndex = 0;
            string signalsDelimiter = "= ";

            // A missing or empty signals file skips parsing and leaves the dictionary empty, so no
            // callback is made.
            if (signalsString != string.Empty)
            {
                foreach (string line in signalsString.Split('\n'))
                {
                    if (line.Contains("#frameID ="))
                    {
                        try
                        {
                            // For example, in "#frameID = 42", IndexOf("= ") finds the delimiter
                            // and the text after it, "42", becomes frameIndex. A value that does
                            // not parse is ignored and the previous frameIndex is kept.
                            frameIndex = Convert.ToUInt32(line.Substring(line.IndexOf(signalsDelimiter) + signalsDelimiter.Length));
                        }
                        catch
                        {
                        }
                    }

                    // This is a separate if, not part of the chain below, so each line is tested
                    // for frameID and then against the signal keys. Each key includes " =", so
                    // "#brakePedal =" does not match a "#brakePedalPressure = ..." line.
                    if (line.Contains("#brakePedal ="))
                    {
                        string state = line.Substring(line.IndexOf(signalsDelimiter) + signalsDelimiter.Length);
                        SignalState_e signalState;
                        // On/off keys map "<invalid>" to UNAVAILABLE, exactly "<on>" to ON, and
                        // any other text to OFF.
                        if (state == "<invalid>")
                        {
                            signalState = SignalState_e.UNAVAILABLE;
                        }
                        else
                        {
                            signalState = state == "<on>" ? SignalState_e.ON : SignalState_e.OFF;
                        }
                        SignalBrake sg = new SignalBrake(signalState, frameIndex);
                        // Dictionary.Add throws if the same key line appears twice in one file.
                        // This method does not catch that exception, so the callback is not
                        // reached for that frame.
                        dictionarySignals.Add(sg.SignalType, sg);
                    }
                    else if (line.Contains("#brakePedalPressure ="))
                    {
                        string valueString = line.Substring(line.IndexOf(signalsDelimiter) + signalsDelimiter.Length);
                        double value;
                        if (valueString == "<invalid>")
                        {
                            value = double.MinValue;
                        }
                        else
                        {
                            value = Convert.ToDouble(valueString, System.Globalization.CultureInfo.InvariantCulture);
                        }
                        SignalBrakePressure sg = new SignalBrakePressure(value, frameIndex);
                        dictionarySignals.Add(sg.SignalType, sg);
                    }
                    else if (line.Contains("#leftBlink ="))
                    {
                        string state = line.Substring(line.IndexOf(signalsDelimiter) + signalsDelimiter.Length);
                        SignalState_e signalState;
                        if (state == "<invalid>")
                        {
                            signalState = SignalState_e.UNAVAILABLE;
                        }
                        else
                        {
                            signalState = state == "<on>" ? SignalState_e.ON : SignalState_e.OFF;
                        }
                        SignalLeftBlink sg = new SignalLeftBlink(signalState, frameIndex);
                        dictionarySignals.Add(sg.SignalType, sg);
                    }
                    else if (line.Contains("#rightBlink ="))
                    {
                        string state = line.Substring(line.IndexOf(signalsDelimiter) + signalsDelimiter.Length);
                        SignalState_e signalState;
                        if (state == "<invalid>")
                        {
                            signalState = SignalState_e.UNAVAILABLE;
                        }
                        else
                        {
                            signalState = state == "<on>" ? SignalState_e.ON : SignalState_e.OFF;
                        }
                        SignalRightBlink sg = new SignalRightBlink(signalState, frameIndex);
                        dictionarySignals.Add(sg.SignalType, sg);
                    }
                    else if (line.Contains("#highBeam ="))
                    {
                        string state = line.Substring(line.IndexOf(signalsDelimiter) + signalsDelimiter.Length);
                        SignalState_e signalState;
                        if (state == "<invalid>")
                        {
                            signalState = SignalState_e.UNAVAILABLE;
                        }
                        else
                        {
                            signalState = state == "<on>" ? SignalState_e.ON : SignalState_e.OFF;
                        }
                        SignalHighBeam sg = new SignalHighBeam(signalState, frameIndex);
                        dictionarySignals.Add(sg.SignalType, sg);
                    }
                    else if (line.Contains("#lowBeam ="))
                    {
                        string state = line.Substring(line.IndexOf(signalsDelimiter) + signalsDelimiter.Length);
                        SignalState_e signalState;
                        if (state == "<invalid>")
                        {
                            signalState = SignalState_e.UNAVAILABLE;
                        }
                        else
                        {
                            signalState = state == "<on>" ? SignalState_e.ON : SignalState_e.OFF;
                        }

                        SignalLowBeam sg = new SignalLowBeam(signalState, frameIndex);
                        dictionarySignals.Add(sg.SignalType, sg);
                    }
                    else if (line.Contains("#wipers ="))
                    {
                        string state = line.Substring(line.IndexOf(signalsDelimiter) + signalsDelimiter.Length);
                        SignalState_e signalState;
                        if (state == "<invalid>")
                        {
                            signalState = SignalState_e.UNAVAILABLE;
                        }
                        else
                        {
                            // Wipers count only "<intermittent>" as ON, so "<on>" or any other
                            // text gives OFF.
                            signalState = state == "<intermittent>" ? SignalState_e.ON : SignalState_e.OFF;
                        }
                        SignalWipers sg = new SignalWipers(signalState, frameIndex);
                        dictionarySignals.Add(sg.SignalType, sg);
                    }
                    else if (line.Contains("#wipersSpeed ="))
                    {
                        // "#wipersSpeed =" lines reach this branch because the "#wipers =" test
                        // needs a space right after "wipers".
                        string valueString = line.Substring(line.IndexOf(signalsDelimiter) + signalsDelimiter.Length);
                        double value;
                        if (valueString == "<invalid>")
                        {
                            value = double.MinValue;
                        }
                        else
                        {
                            value = Convert.ToDouble(valueString, System.Globalization.CultureInfo.InvariantCulture);
                        }
                        SignalWipersSpeed sg = new SignalWipersSpeed(value, frameIndex);
                        dictionarySignals.Add(sg.SignalType, sg);
                    }
                    else if (line.Contains("#speed ="))
                    {
                        string valueString = line.Substring(line.IndexOf(signalsDelimiter) + signalsDelimiter.Length);
                        double value;
                        if (valueString == "<invalid>")
                        {
                            value = double.MinValue;
                        }
                        else
                        {
                            value = Convert.ToDouble(valueString, System.Globalization.CultureInfo.InvariantCulture);
                        }
                        SignalSpeed sg = new SignalSpeed(value, frameIndex);
                        dictionarySignals.Add(sg.SignalType, sg);
                    }
                    else if (line.Contains("#reverseGear ="))
                    {
                        string state = line.Substring(line.IndexOf(signalsDelimiter) + signalsDelimiter.Length);
                        SignalState_e signalState;
                        if (state == "<invalid>")
                        {
                            signalState = SignalState_e.UNAVAILABLE;
                        }
                        else
                        {
                            signalState = state == "<on>" ? SignalState_e.ON : SignalState_e.OFF;
                        }
                        SignalReverseGear sg = new SignalReverseGear(signalState, frameIndex);
                        dictionarySignals.Add(sg.SignalType, sg);
                    }
                    else if (line.Contains("#washerFront ="))
                    {
                        string state = line.Substring(line.IndexOf(signalsDelimiter) + signalsDelimiter.Length);
                        SignalState_e signalState;
                        if (state == "<invalid>")
                        {
                            signalState = SignalState_e.UNAVAILABLE;
                        }
                        else
                        {
                            signalState = state == "<on>" ? SignalState_e.ON : SignalState_e.OFF;
                        }
                        SignalWasherFront sg = new SignalWasherFront(signalState, frameIndex);
                        dictionarySignals.Add(sg.SignalType, sg);
                    }
                    else if (line.Contains("#steeringWheelAngle ="))
                    {
                        string valueString = line.Substring(line.IndexOf(signalsDelimiter) + signalsDelimiter.Length);
                        double value;
                        if (valueString == "<invalid>")
                        {
                            value = double.MinValue;
                        }
                        else
                        {
                            value = Convert.ToDouble(valueString, System.Globalization.CultureInfo.InvariantCulture);
                        }
                        SignalWheelAngle sg = new SignalWheelAngle(value, frameIndex);
                        dictionarySignals.Add(sg.SignalType, sg);
                    }
                    else if (line.Contains("#yawDegPerSec ="))
                    {
                        string valueString = line.Substring(line.IndexOf(signalsDelimiter) + signalsDelimiter.Length);
                        double value;
                        if (valueString == "<invalid>")
                        {
                            value = double.MinValue;
                        }
                        else
                        {
                            value = Convert.ToDouble(valueString, System.Globalization.CultureInfo.InvariantCulture);
                        }
                        SignalYawRate sg = new SignalYawRate(value, frameIndex);
                        dictionarySignals.Add(sg.SignalType, sg);
                    }
                }
            }
            // Skipped when no signals callback is set or no line was recognised.
            if ((_cb_getSignals != null) && (dictionarySignals.Count > 0))
            {
                _cb_getSignals.Invoke(dictionarySignals);
            }
        }

        /// <summary>
        /// Decodes each delivered file as ASCII text once, then passes the same text dictionary to
        /// every test in _peripheralTestList.
        /// </summary>
        private void GetPeripheralTest(Dictionary<string, byte[]> files)
        {
            Dictionary<string, string> dictionaryFiles = new Dictionary<string, string>();

            foreach (KeyValuePair<string, byte[]> kvp in files)
            {
                dictionaryFiles.Add(kvp.Key, Encoding.ASCII.GetString(kvp.Value));
            }

            foreach (IxteVo.PeripheralTest.PeripheralTest test in _peripheralTestList)
            {
                test.ReceiveFiles(dictionaryFiles);
            }
        }

        /// <summary>
        /// Reads the running application's settings through ps and adds image logging and/or
        /// "AMSWLog: enabled=true" where missing. It restarts the application with the edited
        /// string only when something changed or force is set. The initial Detach result is
        /// overwritten by ps. The returned code is ps's result, or that of the later Detach or
        /// SwitchApplication when they run.
        /// </summary>
        private TAPI_result_e SwitchApplicationAttach(bool toImages, bool toLog, bool force = false)
        {
            MT_EyeSphereCommand mt_EyeSphere = new MT_EyeSphereCommand(TAPILAN_Wrapper.Instance, _checkCoreDump);
            TAPI_result_e rc = TAPI_result_e.RES_SUCCESS;

            bool changed = false;

            // Detaches through the shared instance before querying ps.
            if (TAPILAN_Wrapper.Instance.IsAttached)
            {
                rc = TAPILAN_Wrapper.Instance.Detach();
            }

            string psResult = string.Empty;

            rc = mt_EyeSphere.ps(ref psResult);

            if (toImages)
            {
                // With no GVP section, one is appended that names both default images.
                if (psResult.Contains(@"GVP: ") == false)
                {
                    psResult += " GVP: logImages=TextureExp0_ltm_pyr_L0,IMG1_ltm_pyr_L0";
                    changed = true;
                }
                else
                {
                    // A GVP section without the first image name gets that name inserted right
                    // after "GVP:". For example, "A GVP: x=1" splits into "A " and " x=1" and
                    // becomes "A  GVP: logImages=TextureExp0_ltm_pyr_L0 x=1".
                    if (psResult.Contains(@"logImages=TextureExp0_ltm_pyr_L0") == false)
                    {
                        string[] temp = psResult.Split(new[] { "GVP:" }, StringSplitOptions.None);
                        psResult = temp[0] + " GVP: logImages=TextureExp0_ltm_pyr_L0" + temp[1];
                        changed = true;
                    }
                }
            }

            if (toLog)
            {
                if (psResult.Contains(@"AMSWLog: ") == false)
                {
                    psResult += " AMSWLog: enabled=true";
                    changed = true;
                }
                else
                {
                    // The AMSWLog section is taken as the text up to the next ':', which is where
                    // the next section's label ends. For example, "X AMSWLog: enabled=false Y: z"
                    // gives " enabled=false Y" before that colon. That text lacks enabled=true, so
                    // " AMSWLog: enabled=true" is inserted in front of the old section text, which
                    // stays in place.
                    string[] temp2 = psResult.Split(new[] { "AMSWLog:" }, StringSplitOptions.None);

                    if (temp2[1].IndexOf(':') > 0)
                    {
                        if (temp2[1].Substring(0, temp2[1].IndexOf(':')).Contains("enabled=true") == false)
                        {
                            psResult = temp2[0] + " AMSWLog: enabled=true" + temp2[1];
                            changed = true;
                        }
                    }
                    else
                    {
                        // When AMSWLog is the last section and has no later ':', " enabled=true"
                        // is appended to the end of the string unless that section already
                        // contains it.
                        if (temp2[1].Contains("enabled=true") == false)
                        {
                            psResult += " enabled=true";
                            changed = true;
                        }
                    }
                }
            }

            // The non-short-circuit | on two bools gives the same result as || here.
            if (changed | force)
            {
                if (rc == TAPI_result_e.RES_SUCCESS)
                {
                    if (TapilanWrapper.IsAttached)
                    { rc = TapilanWrapper.Detach(); }
                    if (rc == TAPI_result_e.RES_SUCCESS)
                    {
                        string res = null;
                        // Restarts the application with the edited settings. The reply text in res
                        // is not examined.
                        rc = mt_EyeSphere.SwitchApplication(psResult, 80, ref res);
                    }
                }
            }

            return rc;
        }

        /// <summary>
        /// Reports the wrapper's current session state.
        /// </summary>
        public bool IsAttached
        {
            get { return TapilanWrapper.IsAttached; }
        }

        /// <summary>
        /// Sets _switched on any call and ignores the file dictionary.
        /// </summary>
        void callBack_connect(Dictionary<string, byte[]> files)
        {
            _switched = true;
        }
    }
}
