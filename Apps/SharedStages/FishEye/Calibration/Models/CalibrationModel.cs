/*
 * Runs a camera calibration stage for a WPF view: it checks the user's measurements against limits
 * from the selected profile's calibration metadata, shows a live camera feed with alignment lines,
 * and runs a two-step close/far target calculation. Text setters convert imperial entries to
 * meters (centimeters for lens depth) and set per-field validity flags. They then call
 * ValidateInputs, which enables the close step only when every field the setup position needs is
 * valid. Load must run first: it takes the profile's metadata, builds the Tac calculator and
 * starts the video attach, whose frame callback keeps the last raw and annotated frames. Both
 * steps send the last raw frame through an embedded Python module for rectification. A fully
 * successful far step writes roll, horizon, height, wheel and split-display values into the
 * profile's configuration files, writes them to the device and attaches files to the stage report.
 */
using SOLSANEX.Model.Validation;
using SOLSANEX.SharedModels;
using SOLSANEX.SharedModels.AppSettings;
using IxteVo.TAC;
using IxteVos;
using Newtonsoft.Json.Linq;
using Python.Runtime;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using static Apps.SharedStages.FishEye.Calibration.Models.CalibrationMetadataModel;
using static IxteVos.MT_SeeQAttach;

namespace Apps.SharedStages.FishEye.Calibration.Models
{
    /// <summary>
    /// Computed properties here have no backing field, so when _calibMetadata, CameraFixed or
    /// CameraDeltaEnable changes, Load and the command methods raise their change notifications by
    /// name; renaming such a property means updating those string literals too.
    /// </summary>
    public class CalibrationModel : MVVM.BaseModel
    {
        #region Members

        private GeneralSettings _generalSettings;
        private BitmapImage _image;
        /// <summary>
        /// Copy of the latest frame, made in GetImage before any line is drawn; the close and far
        /// steps clone and rectify this copy, so the drawn lines never reach the calculation. Null
        /// until the first frame arrives.
        /// </summary>
        private Bitmap _lastImage;
        /// <summary>
        /// The latest frame after the blue and orange lines are drawn on it; it is only saved into
        /// the stage report, as the grid image of each step and by CameraFixedExecute.
        /// </summary>
        private Bitmap _lastImageGrid;
        /// <summary>
        /// Holds the object created in the constructor until Load assigns the selected profile's
        /// metadata; every limit, position flag, overlay position and profile value in this class
        /// reads it, and GetImage writes YawPosition into it on each frame.
        /// </summary>
        private CalibrationMetadataModel _calibMetadata;
        private ProfileSelection.Models.ProfileSelectionModel _profileSelectionModel;
        private InstallationCenterData _icData;
        private StageReport _stageReport;
        private MT_SeeQAttach _mtSeeQAttach;
        private MT_EyeSphereCommand _mtEyeSphereCommand;
        private MT_FfsIo _mtFfsIo;
        private IxteVo.TAC.Tac _tac;
        /// <summary>
        /// Module object from LoadPython; its getRectified takes PNG bytes and returns encoded
        /// image bytes, and each call is wrapped in Py.GIL().
        /// </summary>
        private dynamic _useMecaliblib;
        /// <summary>
        /// Fixed at construction from the user's profile; when true, text inputs are read as inches
        /// and converted, and displayed limits and results are given in inches.
        /// </summary>
        private bool _useImperialUnits;
        private bool _isCameraOn = false;
        #endregion

        #region Getters and Setters

        /// <summary>
        /// Set by CameraFixedExecute; once true, ValidateInputs keeps CameraFixedEnabled false and
        /// LensDepthEnabled turns false.
        /// </summary>
        private bool _cameraFixed;
        private bool _cameraFixedEnabled;
        private bool _closeTacEnabled;
        private bool _farTacEnabled;
        /// <summary>
        /// Text exactly as typed, in the user's units; getMeasurements copies these strings into
        /// the report, while the calculations use the converted _...Value fields.
        /// </summary>
        private string _cameraHeight;
        private string _distanceToFrontOrEdge;
        private string _distanceToLeft;
        private string _distanceToRight;
        private string _distanceToCenter;
        private string _vehicleLength;
        private string _vehicleWidth;
        private string _cameraDelta;
        /// <summary>
        /// Per-field validity flags: each setter sets its own flag, the length/front and
        /// left/right/width cross-checks may reset pairs of them, and ValidateInputs combines the
        /// ones the setup position needs.
        /// </summary>
        private bool _cameraHeightValid;
        private bool _distanceToFrontOrEdgeValid;
        private bool _distanceToLeftValid;
        private bool _distanceToRightValid;
        private bool _vehicleLengthValid;
        private bool _vehicleWidthValid;
        private bool _distanceToCenterValid;
        private bool _cameraDeltaValid;
        /// <summary>
        /// Converted values of the text inputs: meters for height, distances, width and length,
        /// centimeters for lens depth. Double.TryParse writes 0 on a failed parse, so bad text
        /// leaves 0 here rather than the previous value.
        /// </summary>
        private double _cameraHeightValue;
        private double _distanceToFrontOrEdgeValue;
        private double _distanceToRightValue;
        private double _distanceToLeftValue;
        private double _vehicleWidthValue;
        private double _vehicleLengthValue;
        private double _cameraDeltaValue;
        /// <summary>
        /// Result texts of the far step; CloseTacExecute clears all four before a new run, and
        /// FarTacExecute fills them.
        /// </summary>
        private string _calculatedHeight;
        private string _horizont;
        private string _roll;
        private string _yaw;
        public bool CameraDeltaValid
        {
            get { return _cameraDeltaValid; }
            set { SetField(ref _cameraDeltaValid, value); }
        }
        public bool CameraHeightValid
        {
            get { return _cameraHeightValid; }
            set { SetField(ref _cameraHeightValid, value); }
        }
        public bool DistanceToFrontOrEdgeValid
        {
            get { return _distanceToFrontOrEdgeValid; }
            set { SetField(ref _distanceToFrontOrEdgeValid, value); }
        }
        public bool DistanceToLeftValid
        {
            get { return _distanceToLeftValid; }
            set { SetField(ref _distanceToLeftValid, value); }
        }
        public bool DistanceToRightValid
        {
            get { return _distanceToRightValid; }
            set { SetField(ref _distanceToRightValid, value); }
        }
        public bool VehicleLengthValid
        {
            get { return _vehicleLengthValid; }
            set { SetField(ref _vehicleLengthValid, value); }
        }
        public bool VehicleWidthValid
        {
            get { return _vehicleWidthValid; }
            set { SetField(ref _vehicleWidthValid, value); }
        }
        public bool DistanceToCenterValid
        {
            get { return _distanceToCenterValid; }
            set { SetField(ref _distanceToCenterValid, value); }
        }

        public BitmapImage Image
        {
            get { return _image; }
            set { SetField(ref _image, value); }
        }

        public bool CameraFixed
        {
            get { return _cameraFixed; }
            set { SetField(ref _cameraFixed, value); }
        }

        public bool CameraFixedEnabled
        {
            get { return _cameraFixedEnabled; }
            set { SetField(ref _cameraFixedEnabled, value); }
        }

        public bool CloseTacEnabled
        {
            get { return _closeTacEnabled; }
            set { SetField(ref _closeTacEnabled, value); }
        }

        public bool FarTacEnabled
        {
            get { return _farTacEnabled; }
            set { SetField(ref _farTacEnabled, value); }
        }

        /// <summary>
        /// Lens depth stays editable only for the four side positions and only until the camera has
        /// been fixed; Load and CameraFixedExecute re-raise this name because it has no setter.
        /// </summary>
        public bool LensDepthEnabled
        {
            get
            {
                return !CameraFixed && IsLeftOrRightCam;
            }
        }
        public string CalculatedHeight
        {
            get { return _calculatedHeight; }
            set { SetField(ref _calculatedHeight, value); }
        }
        public string Horizont
        {
            get { return _horizont; }
            set { SetField(ref _horizont, value); }
        }
        public string Roll
        {
            get { return _roll; }
            set { SetField(ref _roll, value); }
        }
        public string Yaw
        {
            get { return _yaw; }
            set { SetField(ref _yaw, value); }
        }
        public string DistanceToCenter
        {
            get { return _distanceToCenter; }
            set { SetField(ref _distanceToCenter, value); }
        }

        public string DistanceToCenterLimits
        {
            get
            {
                // Metadata holds the maximum in meters: metric multiplies by 100 and
                // GetByMeasurment passes the result through as centimeters, imperial passes meters
                // and GetByMeasurment turns them into inches. Example: maximum 0.3 gives "0 - 30"
                // centimeters or "0 - 11.81" inches.
                return "0 - " + GetByMeasurment(_calibMetadata?.MaxDistanceToCenter * (_useImperialUnits ? 1 :  100)) + " " + (_useImperialUnits ? FindResource("Inches") :  FindResource("Centimeters"));
            }
        }

        /// <summary>
        /// Lens depth in centimeters, typed in inches when imperial. It is valid when it lies
        /// between the smallest and largest key of GeneralSettings.DeltaValues; this setter raises
        /// no change notification for CameraDelta itself, so Load raises it by name after setting
        /// it.
        /// </summary>
        public string CameraDelta
        {
            get { return _cameraDelta; }
            set
            {
                _cameraDelta = value;
                // Imperial text is multiplied by 2.54 and rounded to two places, so 1.5 inches is
                // stored as 3.81 cm and compared with the keys in centimeters.
                var isParsed = GetInCentimeters(value, out _cameraDeltaValue);
                // DeltaValues must hold at least one entry, because First and Last throw on an
                // empty sequence.
                if (isParsed && _cameraDeltaValue >= _generalSettings.DeltaValues.OrderBy((kvp) => kvp.Key).First().Key && _cameraDeltaValue <= _generalSettings.DeltaValues.OrderBy((kvp) => kvp.Key).Last().Key)
                {
                    CameraDeltaValid = true;
                }
                else CameraDeltaValid = false;
                ValidateInputs();
            }
        }

        public string CameraHeight
        {
            get { return _cameraHeight; }
            set
            {
                _cameraHeight = value;
                // Height is kept in meters; imperial text is divided by 39.37 and rounded to two
                // places, so 63 inches becomes 1.6 m before it is checked against the metadata
                // minimum and maximum.
                var isParsed = GetInMeters(value, out _cameraHeightValue);
                CameraHeightValid = isParsed && _cameraHeightValue >= _calibMetadata.MinCameraHeight && _cameraHeightValue <= _calibMetadata.MaxCameraHeight;
                ValidateInputs();

                OnPropertyChanged("CameraHeight");
            }
        }

        public string CameraHeightLimits
        {
            get
            {
                // Limits are stored in meters; metric shows them unchanged, imperial as inches to
                // two places, so a 1.2 m limit shows as 47.24.
                return GetByMeasurment(_calibMetadata?.MinCameraHeight) + " - " + GetByMeasurment(_calibMetadata?.MaxCameraHeight) + " " + Measurement;
            }
        }

        public string DistanceToFrontOrEdge
        {
            get { return _distanceToFrontOrEdge; }
            set
            {
                _distanceToFrontOrEdge = value;
                var isParsed = GetInMeters(value, out _distanceToFrontOrEdgeValue);
                DistanceToFrontOrEdgeValid = isParsed && _distanceToFrontOrEdgeValue >= _calibMetadata.MinDistanceToFrontOrEdge && _distanceToFrontOrEdgeValue <= _calibMetadata.MaxDistanceToFrontOrEdge;
                // For side cameras the distance to the front cannot exceed the vehicle length. The
                // check runs only when the length already entered is in range, and it sets both
                // flags together, overriding the length field's earlier verdict in either
                // direction.
                if (DistanceToFrontOrEdgeValid && IsLeftOrRightCam)
                {
                    if (_vehicleLengthValue >= _calibMetadata.MinVehicleLength && _vehicleLengthValue <= _calibMetadata.MaxVehicleLength)
                    {
                        // Example: length 12 m and distance 13 m mark both fields invalid;
                        // changing the distance to 3 m marks both valid again without touching the
                        // length text.
                        if (_distanceToFrontOrEdgeValue > _vehicleLengthValue)
                        {
                            DistanceToFrontOrEdgeValid = false;
                            VehicleLengthValid = false;
                        }
                        else
                        {
                            DistanceToFrontOrEdgeValid = true;
                            VehicleLengthValid = true;
                        }
                    }
                }
                ValidateInputs();
                OnPropertyChanged("DistanceToFrontOrEdge");
            }
        }

        public string DistanceToFrontOrEdgeLimits
        {
            get
            {
                return GetByMeasurment(_calibMetadata?.MinDistanceToFrontOrEdge) + " - " + GetByMeasurment(_calibMetadata?.MaxDistanceToFrontOrEdge) + " " + Measurement;
            }
        }

        public string CameraDeltaLimits
        {
            get
            {
                var measurment = _useImperialUnits ? "Inches" : "Centimeters";
                // Delta keys are centimeters, so GetByMeasurment is called with inMeter false:
                // metric shows the keys unchanged, imperial divides them by 2.54. Keys 2 to 8 give
                // "2 - 8" centimeters or "0.79 - 3.15" inches.
                return GetByMeasurment(_generalSettings.DeltaValues.OrderBy((kvp) => kvp.Key).First().Key, !_useImperialUnits) + " - " + GetByMeasurment(_generalSettings.DeltaValues.OrderBy((kvp) => kvp.Key).Last().Key, !_useImperialUnits) + " " + FindResource(measurment);
            }
        }

        public bool CameraDeltaEditable
        {
            get
            {
                // True only when the user's role list contains IC_LENS_DEPTH_EDIT; the same role
                // also makes the lens depth field visible in CameraDeltaVisible.
                return _icData.UserInfo.UserRoles.Contains("IC_LENS_DEPTH_EDIT");
            }
        }

        private bool _cameraDeltaEnable;

        /// <summary>
        /// Plain field with no change notification; Load and EditCameraDeltaExecute set it and then
        /// raise the name themselves, so any new writer must do the same.
        /// </summary>
        public bool CameraDeltaEnable
        {
            get { return _cameraDeltaEnable; }
            set { _cameraDeltaEnable = value; }
        }

        public bool CameraDeltaVisible
        {
            // Shown only for the four side positions, and there only when the metadata has no lens
            // depth (NaN) or the user holds the edit role.
            get { return IsLeftOrRightCam && (Double.IsNaN(_calibMetadata.LensDepth) || _icData.UserInfo.UserRoles.Contains("IC_LENS_DEPTH_EDIT")); }
        }


        public string DistanceToLeft
        {
            get { return _distanceToLeft; }
            set
            {
                _distanceToLeft = value;
                // Left and right distances have no metadata limits of their own;
                // SetDistanceToCenter parses both, checks their sum against the width and
                // recomputes the center offset, so every change to either text recomputes all
                // three flags.
                SetDistanceToCenter();
                ValidateInputs();
                OnPropertyChanged("DistanceToLeft");
            }
        }

        public string DistanceToRight
        {
            get { return _distanceToRight; }
            set
            {
                _distanceToRight = value;
                SetDistanceToCenter();
                ValidateInputs();
                OnPropertyChanged("DistanceToRight");
            }
        }


        public string VehicleWidth
        {
            get { return _vehicleWidth; }
            set
            {
                _vehicleWidth = value;
                var isParsed = GetInMeters(value, out _vehicleWidthValue);
                VehicleWidthValid = isParsed && _vehicleWidthValue >= _calibMetadata.MinVehicleWidth && _vehicleWidthValue <= _calibMetadata.MaxVehicleWidth;
                // Width feeds the left/right sum check, so SetDistanceToCenter runs again after
                // every width change, even for positions that do not use those fields.
                SetDistanceToCenter();
                ValidateInputs();
                OnPropertyChanged("VehicleWidth");
            }
        }

        public string VehicleWidthLimits
        {
            get
            {
                return GetByMeasurment(_calibMetadata?.MinVehicleWidth) + " - " + GetByMeasurment(_calibMetadata?.MaxVehicleWidth) + " " + Measurement;
            }
        }

        public string VehicleLength
        {
            get { return _vehicleLength; }
            set
            {
                _vehicleLength = value;
                var isParsed = GetInMeters(value, out _vehicleLengthValue);
                VehicleLengthValid = isParsed && _vehicleLengthValue >= _calibMetadata.MinVehicleLength && _vehicleLengthValue <= _calibMetadata.MaxVehicleLength;
                // Mirror of the DistanceToFrontOrEdge cross-check: it runs only when the distance
                // already entered is in its own range, then sets both flags from the comparison,
                // so whichever field was edited last decides both.
                if (VehicleLengthValid && IsLeftOrRightCam)
                {
                    if (_distanceToFrontOrEdgeValue >= _calibMetadata.MinDistanceToFrontOrEdge && _distanceToFrontOrEdgeValue <= _calibMetadata.MaxDistanceToFrontOrEdge)
                    {
                        if (_distanceToFrontOrEdgeValue > _vehicleLengthValue)
                        {
                            DistanceToFrontOrEdgeValid = false;
                            VehicleLengthValid = false;
                        }
                        else
                        {
                            DistanceToFrontOrEdgeValid = true;
                            VehicleLengthValid = true;
                        }
                    }
                }
                ValidateInputs();
                OnPropertyChanged("VehicleLength");
            }
        }

        public string VehicleLengthLimits
        {
            get
            {
                return GetByMeasurment(_calibMetadata?.MinVehicleLength) + " - " + GetByMeasurment(_calibMetadata?.MaxVehicleLength) + " " + Measurement;
            }
        }

        /// <summary>
        /// Set true by StartCamera's thread while AttachToVideo runs and false when it returns; it
        /// raises no change notification.
        /// </summary>
        public bool InAttachProcess { get; set; }

        public String SetupPosition
        {
            get
            {
                // The enum name is lower-cased and used as a resource key; side positions append
                // the resource for the looking direction, keyed by that enum's name.
                String setupPos = FindResource(_calibMetadata.SetupPosition.ToString().ToLower());
                if (IsLeftOrRightCam)
                {
                    setupPos = setupPos + " - " + FindResource(_calibMetadata.LookingDirection.ToString());
                }
                return setupPos;
            }
        }
        /// <summary>
        /// Front positions are the center camera and the two corner cameras; ValidateInputs
        /// requires a valid vehicle width for them. The constructor's MainCamUpFront25Meters is in
        /// none of the position groups, so all four position flags are false until Load.
        /// </summary>
        public bool IsFrontCam
        {
            get
            {
                return _calibMetadata.SetupPosition == ShieldUnitPositions.MainCamUpCenter
                 || _calibMetadata.SetupPosition == ShieldUnitPositions.Left40CmSide
                 || _calibMetadata.SetupPosition == ShieldUnitPositions.Right40CmSide;
            }
        }
        /// <summary>
        /// Center camera: requires left, right and center-offset validity, takes its yaw sign from
        /// the driving side, and writes both wheel distances from half the vehicle width.
        /// </summary>
        public bool IsCenterCam
        {
            get { return _calibMetadata.SetupPosition == ShieldUnitPositions.MainCamUpCenter; }
        }

        /// <summary>
        /// Side positions, with or without helper; these require vehicle length, use lens depth for
        /// the blue line, and run the front-distance/length cross-check.
        /// </summary>
        public bool IsLeftOrRightCam
        {
            get
            {
                return _calibMetadata.SetupPosition == ShieldUnitPositions.Right50CmSide
                 || _calibMetadata.SetupPosition == ShieldUnitPositions.Right50CmSideAndHelper
                 || _calibMetadata.SetupPosition == ShieldUnitPositions.Left50CmSide
                 || _calibMetadata.SetupPosition == ShieldUnitPositions.Left50CmSideAndHelper;
            }
        }
        /// <summary>
        /// Corner positions: their blue line comes from the distance to the edge, and their wheel
        /// distances and PCW threshold use width minus that distance.
        /// </summary>
        public bool IsCornerLeftOrRightCam
        {
            get
            {
                return _calibMetadata.SetupPosition == ShieldUnitPositions.Right40CmSide
                 || _calibMetadata.SetupPosition == ShieldUnitPositions.Left40CmSide;
            }
        }
        #endregion
        #region Ctors

        /// <summary>
        /// Only settings and services are set up here; the metadata the properties read is replaced
        /// in Load, so Load must run before the limits, flags and commands reflect the selected
        /// profile.
        /// </summary>
        public CalibrationModel(InstallationCenterData icData, StageReport stageReport, ProfileSelection.Models.ProfileSelectionModel profileSelectionModel, ConnectToSeeQ.Models.ConnectToSeeQModel connectToSeeQ)
        {
            _generalSettings = connectToSeeQ.GetAppSettings<GeneralSettings>();
            _calibMetadata = new CalibrationMetadataModel();
            // Gives every position-dependent getter a non-null object before Load; its setup
            // position falls in no position group.
            _calibMetadata.SetupPosition = ShieldUnitPositions.MainCamUpFront25Meters;
            _profileSelectionModel = profileSelectionModel;
            _mtFfsIo = MT_FfsIo.Instance;
            _mtSeeQAttach = new MT_SeeQAttach(TAPILAN.TAPILAN_Wrapper.Instance);
            _mtEyeSphereCommand = new MT_EyeSphereCommand(TAPILAN.TAPILAN_Wrapper.Instance, false);
            _icData = icData;
            _stageReport = stageReport;
            // A missing preference counts as metric, since GetValueOrDefault returns false for
            // null.
            _useImperialUnits = icData.UserInfo.UseImperialUnits.GetValueOrDefault();
            // Python is started during construction, so the module is ready before any close or
            // far step.
            LoadPython();
        }

        /// <summary>
        /// The current directory is set to the Python folder so that python37.dll (or the DLL the
        /// environment variable PYTHON_DLL names) and the relative "../Python" path resolve from
        /// there. The engine is initialised only once per process.
        /// BeginAllowThreads releases the GIL so that later Py.GIL calls can take it from any
        /// thread.
        /// </summary>
        private void LoadPython()
        {
            Directory.SetCurrentDirectory(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Python"));

            if (Python.Runtime.Runtime.PythonDLL == null)
            {
                Python.Runtime.Runtime.PythonDLL = Environment.GetEnvironmentVariable("PYTHON_DLL") ?? "python37.dll";
                PythonEngine.Initialize();
                PythonEngine.BeginAllowThreads();
            }


            using (Py.GIL())
            {
                dynamic os = Py.Import("os");
                dynamic sys = Py.Import("sys");
                sys.path.append("../Python");
                // The imported module is kept for the lifetime of the model and used only inside
                // later Py.GIL() blocks in CloseTacExecute and FarTacExecute.
                _useMecaliblib = Py.Import("use_mecaliblib");
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Must run after profile selection: it switches to the profile's metadata, fills lens
        /// depth from it when known, re-raises every computed property, builds a fresh Tac with the
        /// metadata limits, starts the video attach and validates once.
        /// </summary>
        public void Load()
        {
            _calibMetadata = _profileSelectionModel.CalibMetadata;
            if (!Double.IsNaN(_calibMetadata.LensDepth))
            {
                // LensDepth is stored in centimeters; for imperial users it is shown in inches and
                // the CameraDelta setter converts it back, so 5 cm shows as 1.97 and is stored as
                // 5 (1.97 × 2.54 = 5.0038, rounded to two places). A NaN depth enables the field
                // for entry instead.
                CameraDelta = _useImperialUnits ? GetInInches(_calibMetadata.LensDepth).ToString() : _calibMetadata.LensDepth.ToString();
            }
            else
                CameraDeltaEnable = true;

            OnPropertyChanged("SetupPosition");
            OnPropertyChanged("IsFrontCam");
            OnPropertyChanged("IsCenterCam");
            OnPropertyChanged("IsLeftOrRightCam");
            OnPropertyChanged("IsCornerLeftOrRightCam");
            OnPropertyChanged("DistanceToFrontOrEdgeLimits");
            OnPropertyChanged("VehicleWidthLimits");
            OnPropertyChanged("VehicleLengthLimits");
            OnPropertyChanged("CameraHeightLimits");
            OnPropertyChanged("DistanceToCenterLimits");
            OnPropertyChanged("LensDepthEnabled");
            OnPropertyChanged("CameraDeltaLimits");
            OnPropertyChanged("CameraDelta");
            OnPropertyChanged("CameraDeltaEnable");
            OnPropertyChanged("CameraDeltaVisible");

            // A new Tac is built on each Load, so a later Load starts without the previous
            // object's state; the foey and roll limits come from the profile metadata and the
            // height tolerance from general settings.
            _tac = new Tac(_generalSettings.CameraHeightTolerance);
            _tac._foeyMax = (double)_calibMetadata.FoeyMax;
            _tac._foeyMin = (double)_calibMetadata.FoeyMin;
            _tac._rollMaxInDegrees = _calibMetadata.RollMax;
            
            // StartCamera returns at once and frames arrive later through GetImage, so _lastImage
            // may still be null when the close step is first triggered.
            StartCamera();
            ValidateInputs();
        }

        /// <summary>
        /// Called by every input setter and by Load. Close is enabled only when camera height and
        /// every field the current position needs are valid; positions outside all groups need only
        /// the height.
        /// </summary>
        private void ValidateInputs()
        {
            var calibValid = CameraHeightValid;
            if (IsFrontCam)
                calibValid &= VehicleWidthValid;
            if (IsLeftOrRightCam)
                calibValid &= VehicleLengthValid;
            if (IsCenterCam)
                calibValid &= DistanceToLeftValid && DistanceToRightValid && DistanceToCenterValid;
            if (IsLeftOrRightCam || IsCornerLeftOrRightCam)
                calibValid &= DistanceToFrontOrEdgeValid;

            CloseTacEnabled = calibValid;
            // Any input change disables the far step, so after editing a value the close step must
            // be run again before the far step.
            FarTacEnabled = false;

            // Fixing the camera is offered only while it is not yet fixed and the blue line can be
            // drawn: side cameras with a valid lens depth, the center camera, or corner cameras
            // with a valid edge distance — the same condition GetImage uses to draw the line.
            CameraFixedEnabled = !CameraFixed && ((IsLeftOrRightCam && CameraDeltaValid) || IsCenterCam || (IsCornerLeftOrRightCam && DistanceToFrontOrEdgeValid));
        }

        /// <summary>
        /// Parses both texts to meters without range checks, then compares their sum with the
        /// width. When the width is invalid or either text fails to parse, the offset is cleared
        /// and counted as valid, so it does not block validation on its own.
        /// </summary>
        private void SetDistanceToCenter()
        {
            DistanceToRightValid = GetInMeters(_distanceToRight, out _distanceToRightValue);
            DistanceToLeftValid = GetInMeters(_distanceToLeft, out _distanceToLeftValue);

            if (VehicleWidthValid && DistanceToLeftValid && DistanceToRightValid)
            {
                // Example: width 2.4 m with left 1.5 m and right 1.2 m sums to 2.7 m, so both
                // distances are marked invalid and the offset text is cleared.
                if (_distanceToLeftValue + _distanceToRightValue > _vehicleWidthValue)
                {
                    DistanceToLeftValid = false;
                    DistanceToRightValid = false;
                    DistanceToCenterValid = true;
                    DistanceToCenter = "";
                }
                else
                {
                    DistanceToLeftValid = true;
                    DistanceToRightValid = true;
                    // Example: left 1.0 m and right 0.6 m give (1.0 − 0.6) / 2 = 0.2 m, shown as
                    // 20 centimeters, or 20 / 2.54 = 7.9 inches for imperial.
                    var distToCenter = -(_distanceToRightValue - _distanceToLeftValue) / 2;
                    var distValue = distToCenter * 100;
                    if(!_useImperialUnits)
                        DistanceToCenter = Math.Round(distValue, 3, MidpointRounding.ToEven) + "";
                    else
                        DistanceToCenter = Math.Round(distValue / 2.54, 1, MidpointRounding.ToEven) + "";
                    // The limit check uses the absolute meter value rounded to two places, so
                    // offsets on either side share MaxDistanceToCenter.
                    if (Math.Round(Math.Abs(distToCenter), 2) > _calibMetadata.MaxDistanceToCenter)
                        DistanceToCenterValid = false;
                    else DistanceToCenterValid = true;
                }
            }
            else
            {
                DistanceToCenterValid = true;
                DistanceToCenter = "";
            }
        }

        private double GetInMeters(double value)
        {
            // Inches to meters, rounded to two places: 100 inches becomes 2.54 m. Metric values
            // pass through unchanged.
            return _useImperialUnits ? Math.Round(value/39.37, 2) : value;
        }

        private bool GetInMeters(string inValue, out double outVal)
        {
            // Returns false for text that Double.TryParse rejects, including null and empty text,
            // and then outVal is 0; parsing follows the current culture's number format.
            var isSuccess = Double.TryParse(inValue, out outVal);
            if (isSuccess)
                outVal = GetInMeters(outVal);
            return isSuccess;
        }

        private double GetInCentimeters(double value)
        {
            // Inches to centimeters, rounded to two places: 2 inches becomes 5.08.
            return _useImperialUnits ? Math.Round(value * 2.54, 2) : value;
        }

        private double GetInInches(double value)
        {
            // Converts centimeters to inches without checking the unit setting; callers check
            // _useImperialUnits first.
            return Math.Round(value / 2.54, 2);
        }


        private bool GetInCentimeters(string inValue, out double outVal)
        {
            var isSuccess = Double.TryParse(inValue, out outVal);
            if (isSuccess)
                outVal = GetInCentimeters(outVal);
            return isSuccess;
        }

        private string GetByMeasurment(double? measure, bool inMeter = true)
        {
            // Formats a limit for display: measure is in meters by default, or in centimeters with
            // inMeter false. Imperial output is inches to two places, metric output is the value
            // unchanged with no rounding, and a null measure gives an empty string.
            var i = inMeter ? 100 : 1;
            if (!measure.HasValue)
                return "";
            return _useImperialUnits ? Math.Round((measure.Value * (i / 2.54)), 2) + "" : measure + "";
        }

        private string Measurement
        {
            get
            {
                // Unit label for limits given in meters: the Meters resource for metric, Inches
                // for imperial.
                return (_useImperialUnits ? (FindResource("Inches")) : (FindResource("Meters")));
            }
        }

        private void StartCamera()
        {
            FileVersionInfo version = FileVersionInfo.GetVersionInfo(Assembly.GetAssembly(GetType()).Location);

            var imgError = new BitmapImage(new Uri("pack://application:,,,/Apps;component/Images/Fisheye/Disconnected.png", UriKind.RelativeOrAbsolute));
            var imgLoading = new BitmapImage(new Uri("pack://application:,,,/Apps;component/Images/Fisheye/Loading_icon.gif", UriKind.RelativeOrAbsolute));
            // Attaching runs on its own thread, which waits for AttachToVideo's result; the
            // loading image shows meanwhile and is replaced by frames from GetImage, or by the
            // disconnected image when the result is not NO_ERROR.
            Thread thrAttach = new Thread(() =>
            {
                Image = imgLoading;
                InAttachProcess = true;
                // GetImage becomes the frame callback and CommunicationError the error callback
                // for this attach.
                var MT_SeeQAttachResult = _mtSeeQAttach.AttachToVideo(GetImage, CommunicationError);
                InAttachProcess = false;
                if (MT_SeeQAttachResult != TAPILAN.Structs.TAPI_result_e.NO_ERROR)
                {
                    Image = imgError;
                }
            });
            thrAttach.Start();
        }

        private void CommunicationError()
        {
            // Error callback given to AttachToVideo by StartCamera; RenewAttach passes null
            // instead, so a renewed attach shows no such message.
            Message(FindResource("CommunicationErrorMessage"), FindResource("CommunicationErrorTitle"), MessageBoxButton.OK, MessageBoxImage.Error, MessageBoxResult.None);
        }

        private void GetImage(Bitmap image)
        {
            // Frame callback. Order matters: the unmarked copy is taken first, then the yaw
            // position is recomputed and the lines are drawn onto the incoming bitmap itself,
            // which is kept as _lastImageGrid and converted for display on the UI thread.
            _isCameraOn = true;
            _lastImage = image.Clone(new Rectangle(0, 0, image.Width, image.Height), image.PixelFormat);

            Graphics g = Graphics.FromImage(image);
            var calibMetadataRef = _calibMetadata;

            if (IsCornerLeftOrRightCam && DistanceToFrontOrEdgeValid)
            {
                // Corner cameras map the edge distance in centimeters linearly onto a pixel
                // position through two metadata points (Cms1→Pix1, Cms2→Pix2). Example: points
                // 50→100 and 150→300 give slope 2 and intercept 0, so 0.8 m (80 cm) gives 160,
                // negated to −160 for the left corner.
                var b = (calibMetadataRef.EdgeCameraPix2 - calibMetadataRef.EdgeCameraPix1) / (calibMetadataRef.EdgeCameraCms2 - calibMetadataRef.EdgeCameraCms1);
                var a = calibMetadataRef.EdgeCameraPix1 - b * calibMetadataRef.EdgeCameraCms1;
                var res = b * ((_distanceToFrontOrEdgeValue * 100) )+ a;
                if (calibMetadataRef.SetupPosition == ShieldUnitPositions.Left40CmSide)
                    res *= -1;
                // The int cast truncates toward zero, and the value goes into the shared metadata,
                // where FarTacExecute later reads it as the yaw.
                calibMetadataRef.YawPosition = (int)res;
            }
            if (IsCenterCam)
                calibMetadataRef.YawPosition = Math.Abs(calibMetadataRef.YawPosition) * (calibMetadataRef.DrivingSide == DrivingSide.Right? 1: -1);

            if (IsLeftOrRightCam)
            {
                // Side cameras interpolate the yaw from the lens depth through DeltaValues;
                // isRightPos only decides the sign.
                calibMetadataRef.YawPosition = getBlueLineXPosition(_generalSettings.DeltaValues, isRightPos(calibMetadataRef.SetupPosition, calibMetadataRef.LookingDirection));
            }
            // The blue line is drawn under the same condition that enables fixing the camera. Its
            // x is the yaw divided by four plus 160, so yaw 540 draws at 295 and yaw −540 at 25.
            if(((IsLeftOrRightCam && CameraDeltaValid) || (IsCornerLeftOrRightCam && DistanceToFrontOrEdgeValid) || IsCenterCam))
                using (var bluePen = new Pen(Color.Blue, 0.5f))
                    g.DrawLine(bluePen, calibMetadataRef.YawPosition / 4 + 160, 0, calibMetadataRef.YawPosition / 4 + 160, image.Height);
            
            // The orange lines mark the frame center: a thin vertical line and a thicker
            // horizontal one.
            using (var orangePen = new Pen(Color.Orange, 0.5f))
                g.DrawLine(orangePen, image.Width / 2, 0, image.Width / 2, image.Height);
            using (var orangeThickPen = new Pen(Color.Orange, 1.5f))
                g.DrawLine(orangeThickPen, 0, image.Height / 2, image.Width, image.Height / 2);
            g.Dispose();

            _lastImageGrid = image;
            // Invoke waits for the UI thread, so the frame callback does not return until the
            // displayed image has been built from this frame.
            App.Current.Dispatcher.Invoke(() =>
            {
                Image = BitmapToImageSource(image);
            });
        }

        private bool isRightPos(ShieldUnitPositions setupPosition, LookingDirection lookingDirection)
        {
            // Picks the unmirrored sign: right side positions looking forward, or left side
            // positions looking backward, return true; the other combinations mirror the line.
            bool isRightPos = false;
            if(lookingDirection == LookingDirection.Forward)
            {
                isRightPos = (setupPosition == ShieldUnitPositions.Right50CmSide || setupPosition == ShieldUnitPositions.Right50CmSideAndHelper) ;
            }
            else
            {
                isRightPos = (setupPosition == ShieldUnitPositions.Left50CmSide || setupPosition == ShieldUnitPositions.Left50CmSideAndHelper);
            }
            return isRightPos;
        }

        private int getBlueLineXPosition(Dictionary<double, int> deltaValues, bool isRightPos)
        {
            // mirror if delta is in the left position
            int mirrorFactor = isRightPos ? 1 : -1;
            // Maps the lens depth (_cameraDeltaValue, cm) to a pixel yaw by walking DeltaValues in
            // key order: an exact key returns its value, otherwise the nearest keys below and
            // above are interpolated linearly, and the result is negated when isRightPos is false.
            int blueLinePos = Int32.MinValue;
            double keyFloor = 0;
            double keyCeiling = 0;
            int valueFloor = 0;
            int valueCeiling = 0;
            // Example: entries 2→400 and 4→600 with depth 3 give slope 100 and constant 200, so
            // depth 3 maps to 500, or −500 when mirrored.
            foreach (KeyValuePair<double, int> kvp in deltaValues.OrderBy(kvp => kvp.Key))
            {

                if (kvp.Key == _cameraDeltaValue)
                {
                    blueLinePos = kvp.Value * mirrorFactor;
                    break;
                }
                else if (kvp.Key < _cameraDeltaValue)
                {
                    keyFloor = kvp.Key;
                    valueFloor = kvp.Value;
                }
                else
                {
                    keyCeiling = kvp.Key;
                    valueCeiling = kvp.Value;
                    break;
                }
            }

            // keyCeiling stays 0 when no key is above the depth. For a depth below the smallest
            // key the floor is still 0→0, so the line runs from the origin to the first entry:
            // depth 1 with first entry 2→400 gives 200.
            if (keyCeiling != 0)
            {
                //calc slope
                double m = (valueCeiling - valueFloor) / (keyCeiling - keyFloor);
                //calc constant
                double b = (valueFloor - m * keyFloor);

                //insert camera delta into linear eqaution
                blueLinePos = (int)Math.Round((m * _cameraDeltaValue + b), MidpointRounding.AwayFromZero) * mirrorFactor;
            }
            else if (blueLinePos == Int32.MinValue)
            {
                // Reached only when the depth is above every key or the dictionary is empty: a
                // fixed 540 is used, mirrored as usual.
                blueLinePos = 540 * mirrorFactor;
            }
            return blueLinePos;
        }

        private BitmapImage BitmapToImageSource(Bitmap bitmap)
        {
            // Encodes the frame as BMP into memory; CacheOption OnLoad makes EndInit read all
            // pixels at once, so the stream can be disposed when the using block ends while the
            // returned image stays usable.
            using (MemoryStream memory = new MemoryStream())
            {
                bitmap.Save(memory, ImageFormat.Bmp);
                memory.Position = 0;
                BitmapImage bitmapimage = new BitmapImage();
                bitmapimage.BeginInit();
                bitmapimage.StreamSource = memory;
                bitmapimage.CacheOption = BitmapCacheOption.OnLoad;
                bitmapimage.EndInit();
                
                return bitmapimage;
            }
        }

        public static byte[] ImageToByte(System.Drawing.Image img)
        {
            // Encodes to PNG bytes, the form handed to the Python getRectified call.
            using (var stream = new System.IO.MemoryStream())
            {
                img.Save(stream, System.Drawing.Imaging.ImageFormat.Png);
                return stream.ToArray();
            }
        }

        public void CloseTacExecute()
        {
            // First step of the two-step calculation: clears earlier far results, reports the grid
            // and raw frames, rectifies a copy of the last raw frame through Python and runs the
            // close calculation on it. Only success enables the far step.
            CalculatedHeight = string.Empty;
            Horizont = string.Empty;
            Roll = string.Empty;
            Yaw = string.Empty;
            ReportImage("CloseTAC_Grid.jpg", _lastImageGrid);
            ReportImage("CloseTAC_Original.jpg", _lastImage);

            Bitmap _rectifiedImage;
            try
            {
                // A clone is encoded, not _lastImage itself, which GetImage may replace on any
                // frame. If no frame has arrived yet, _lastImage is null, this line throws, and
                // the catch shows the error and returns without running the close calculation.
                var img = _lastImage.Clone(new Rectangle(0, 0, _lastImage.Width, _lastImage.Height), _lastImage.PixelFormat);
                byte[] img_arr = ImageToByte(img);

                byte[] rectifiedBytes;
                using (Py.GIL())
                {
                    // Any Python or decoding error lands in the catch below, which shows the
                    // message and returns before the Tac is used.
                    rectifiedBytes = _useMecaliblib.getRectified(img_arr);
                }
                MemoryStream ms = new MemoryStream(rectifiedBytes);
                _rectifiedImage = new Bitmap(ms);

                ReportImage("CloseTAC_Rectified.jpg", _rectifiedImage);
            }
            catch (Exception ex)
            {
                Message("Error in rectified image: " + ex.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error, MessageBoxResult.None);
                return;
            }

            // CarHood is set to 255 right before the close calculation; the far step does not set
            // it again.
            _tac.CarHood = 255;
            var tacResult = _tac.CalculateImageCommand(_rectifiedImage, TargetPosition.Close);
            // Only TAC_SUCCESS enables the far step; any other status is shown by its enum name
            // and the far step keeps the state it had.
            if (tacResult == AlvoMex.TAC_Status.TAC_SUCCESS)
            {
                Message(FindResource("MoveToFarTAC"), FindResource("MoveToFarTACTitle"), MessageBoxButton.OK, MessageBoxImage.Information, MessageBoxResult.None);
                FarTacEnabled = true;
            }
            else
            {
                Message(tacResult.ToString(), FindResource("Error"), MessageBoxButton.OK, MessageBoxImage.Error, MessageBoxResult.None);
            }
        }

        public void FarTacExecute()
        {
            // Second step: rectifies a new frame, runs the far calculation, derives horizon, roll
            // and camera height, and on full success writes the profile files and marks the stage
            // done with IsNextValidated(true).
            Mouse.SetCursor(Cursors.Wait);

            ReportImage("FarTAC_Grid.jpg", _lastImageGrid);
            ReportImage("FarTAC_Original.jpg", _lastImage);

            Bitmap _rectifiedImage;
            try
            {
                var img = _lastImage.Clone(new Rectangle(0, 0, _lastImage.Width, _lastImage.Height), _lastImage.PixelFormat);
                byte[] img_arr = ImageToByte(img);

                byte[] rectifiedBytes;
                using (Py.GIL())
                {
                    rectifiedBytes = _useMecaliblib.getRectified(img_arr);
                }
                MemoryStream ms = new MemoryStream(rectifiedBytes);
                _rectifiedImage = new Bitmap(ms);

                ReportImage("FarTAC_Rectified.jpg", _rectifiedImage);
            }
            catch (Exception ex)
            {
                Message("Error in rectified image: " + ex.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error, MessageBoxResult.None);
                return;
            }

            // The yaw shown as a result is read from the metadata before the far calculation, so
            // it is the value GetImage last wrote for the overlay.
            var tmpYaw = _calibMetadata.YawPosition;
            var tacResult = _tac.CalculateImageCommand(_rectifiedImage, TargetPosition.Far);
            if (tacResult == AlvoMex.TAC_Status.TAC_SUCCESS)
            {
                // GetFOE receives the entered camera height in meters and returns a list of
                // statuses; the code below treats the run as good only when that list is exactly
                // one TAC_SUCCESS.
                var tacStatusList = _tac.GetFOE(_cameraHeightValue);
                var horizontCalc = 0;
                if (!Double.IsNaN(_tac.FOE_Y))
                {
                    // Horizon is the FOE_Y row's distance above the image middle, times four,
                    // rounded to an even integer. Example: image height 240 and FOE_Y 110.3 give
                    // (120 − 110.3) × 4 = 38.8, which RoundToEvenInt turns into 38. A NaN FOE_Y
                    // leaves 0 and the Horizont text unchanged.
                    horizontCalc = RoundToEvenInt((_tac.ImageHeight / 2 - _tac.FOE_Y) * 4);
                    Horizont = horizontCalc + "";
                }

                // Roll comes in radians and is shown in degrees to two places; the profile
                // receives the radian value.
                var tmp = _tac.Roll * 180 / Math.PI;
                Roll = Math.Round(tmp, 2) + "°";

                Yaw = Math.Round((double)tmpYaw, 2) + "";

                if (tacStatusList.Count == 1 && tacStatusList.Contains(AlvoMex.TAC_Status.TAC_SUCCESS))
                {
                    var img_FOE_X = _tac.FOE_X - _tac.ImageWidth / 2;
                    var img_FOE_Y = _tac.ImageHeight / 2 - _tac.FOE_Y;

                    // CalculatedCameraHeight is divided by 100, and imperial users see it
                    // multiplied by 39.37007874015748 (inches per meter), rounded to two places.
                    // The profile write below uses the entered height, not this calculated one.
                    var calcHeight = (double)_tac.CalculatedCameraHeight / 100;
                    var res = !_useImperialUnits ? calcHeight :  calcHeight * 39.37007874015748;
                    CalculatedHeight = Math.Round(res, 2) + "";
                    // Profile values are written before the measurements report; if the write
                    // fails, its result is shown and both step buttons keep their state.
                    TAPILAN.Structs.TAPI_result_e ffsData_result = BurnProfileFiles(_tac.Roll, horizontCalc, _cameraHeightValue);
                    if (ffsData_result == TAPILAN.Structs.TAPI_result_e.NO_ERROR)
                    {
                        var meas = getMeasurements();
                        _stageReport.AddFile("measurements.txt", Encoding.Default.GetBytes(meas), 
                            _icData.LookupTables.AppReportFileTypes.Where(x => x.Name == "Text File").Select(x =>x.AppReportFileTypeId).FirstOrDefault());
                        
                        // After a successful write both steps are disabled until an input changes,
                        // since ValidateInputs in any setter re-enables the close step when the
                        // inputs are valid.
                        CloseTacEnabled = false;
                        FarTacEnabled = false;
                        IsNextValidated(true);
                    }
                    else
                    {
                        Message(ffsData_result.ToString(), "", MessageBoxButton.OK, MessageBoxImage.None, MessageBoxResult.None);
                    }
                }
                else
                {
                    string errorMessage = string.Empty;
                    foreach (AlvoMex.TAC_Status tacStatus in tacStatusList)
                    {
                        errorMessage += tacStatus.ToString() + "\r\n";
                    }
                    // All statuses are listed in the message. Close is re-enabled only when
                    // exactly one status came back and it is not TAC_TOO_STRONG_HOOD_REFLECTION;
                    // otherwise the buttons stay as they were.
                    if(!tacStatusList.Contains(AlvoMex.TAC_Status.TAC_TOO_STRONG_HOOD_REFLECTION) && tacStatusList.Count == 1)
                    {
                        CloseTacEnabled = true;
                        FarTacEnabled = false;
                    }
                    Message(errorMessage, FindResource("Error"), MessageBoxButton.OK, MessageBoxImage.Error, MessageBoxResult.None);
                }
                Mouse.SetCursor(Cursors.Arrow);
                // The Tac status is reset after every far attempt whose image command succeeded,
                // whatever GetFOE reported, so the next attempt starts without the earlier
                // statuses.
                _tac.ResetTacStatus();
            }
            else
            {
                Message(tacResult.ToString(), FindResource("Error"), MessageBoxButton.OK, MessageBoxImage.Error, MessageBoxResult.None);
            }

        }

        private string getMeasurements()
        {
            // Builds the text of measurements.txt from the raw input strings in the user's units;
            // which lines appear depends on the position group, and the split display block
            // depends on whether the position is a sender, a receiver or neither.
            string meas = string.Empty;
            meas += "Measurement system = " + (_useImperialUnits ? "Imperial" : "Metric") + Environment.NewLine + Environment.NewLine;
            meas += "Camera height = " + CameraHeight + Environment.NewLine;
            if(IsCornerLeftOrRightCam)
            {
                meas += "Distance to edge = " + DistanceToFrontOrEdge + Environment.NewLine;
                meas += "Vehicle width = " + VehicleWidth + Environment.NewLine;
            }
            if(IsLeftOrRightCam)
            {
                meas += "Lens depth = " + CameraDelta + Environment.NewLine;
                meas += "Distance to front = " + DistanceToFrontOrEdge + Environment.NewLine;
                meas += "Vehicle length = " + VehicleLength + Environment.NewLine;
            }
            if(IsCenterCam)
            {
                meas += "Distance to left = " + DistanceToLeft + Environment.NewLine;
                meas += "Distance to right = " + DistanceToRight + Environment.NewLine;
                meas += "Distance to center = " + DistanceToCenter + Environment.NewLine;
                meas += "Vehicle width = " + VehicleWidth + Environment.NewLine;
            }
            // For sender positions each phantom line is the negation of whether a rear camera
            // exists on that side, or N/A when split display is off; receivers report only the
            // config flag.
            if (_generalSettings.SplitDisplaySenderPositions.Contains(_calibMetadata.SetupPosition.ToString()))
            {
                meas += "SplitDisplay config = " + _profileSelectionModel.SplitDisplayEnabled.ToString() + Environment.NewLine;
                meas += "send left phantom = " + (_profileSelectionModel.SplitDisplayEnabled ? (!_profileSelectionModel.RearLeftExist).ToString() + Environment.NewLine : "N/A" + Environment.NewLine);
                meas += "send right phantom = " + (_profileSelectionModel.SplitDisplayEnabled ? (!_profileSelectionModel.RearRightExist).ToString() + Environment.NewLine : "N/A" + Environment.NewLine);
            }
            else if (_generalSettings.SplitDisplayReceiverPositions.Left.Position == _calibMetadata.SetupPosition.ToString() || _generalSettings.SplitDisplayReceiverPositions.Right.Position == _calibMetadata.SetupPosition.ToString())
            {
                meas += "SplitDisplay config = " + _profileSelectionModel.SplitDisplayEnabled.ToString() + Environment.NewLine;
                meas += "send left phantom = N/A" + Environment.NewLine;
                meas += "send right phantom = N/A" + Environment.NewLine;
            }
            else
            {
                meas += "SplitDisplay config = N/A" + Environment.NewLine;
                meas += "send left phantom = N/A" + Environment.NewLine;
                meas += "send right phantom = N/A" + Environment.NewLine;
            }
            return meas;
        }
        #region FFSfile

        public TAPILAN.Structs.TAPI_result_e BurnProfileFiles(double rollRadian, int horizonFull, double cameraHeight)
        {
            // Order: updateProfileAccordingToDisplay first rewrites the meio and IMS values, then
            // PCW thresholds and camera values are set on the matching profile files, then every
            // profile file is written in one WriteFiles call; only files that come back with
            // NO_ERROR are attached to the report.
            updateProfileAccordingToDisplay();
            Dictionary<FFSFile, TAPILAN.Structs.TAPI_result_e> res = new Dictionary<FFSFile, TAPILAN.Structs.TAPI_result_e>();
            foreach (FFSFile file in _profileSelectionModel.FilesInProfile)
            {
                if (typeof(RegularFile) == file.GetType())
                {
                    if (file.FullFileName == "etc/PCW.conf")
                    {
                        RegularFile regFile = (RegularFile)file;
                        // A null PCW list is replaced by a single default-constructed entry; the
                        // lookup below falls back to layer 0, which finds that entry only if its
                        // Layer is 0.
                        if(_calibMetadata.PCWDataValues == null)
                            _calibMetadata.PCWDataValues = new List<PCWDataValues>() { new PCWDataValues() { }};

                        foreach(int layer in _calibMetadata.PCWLayers)
                        {
                            string bsThrLong = null;
                            // SingleOrDefault throws if two entries share a layer. A layer with no
                            // entry of its own uses the layer 0 entry; if that is missing too,
                            // getBsthrLong receives null.
                            PCWDataValues pcwDataValues = _calibMetadata.PCWDataValues.SingleOrDefault(x => x.Layer == layer);
                            if(pcwDataValues == null)
                            {
                                pcwDataValues = _calibMetadata.PCWDataValues.SingleOrDefault(x => x.Layer == 0);
                            }
                            // A null threshold, returned for positions outside the side and corner
                            // groups, leaves the PCW key untouched.
                            bsThrLong = getBsthrLong(pcwDataValues);
                            if (bsThrLong != null)
                                regFile.SetValue("", $"PCW_L{layer}_BS_thrLong", bsThrLong);
                        }
                    }
                }
                else
                {
                    // camera.conf is matched by file name only, while its report fields are looked
                    // up under etc/camera.conf. Roll is written in radians, height in meters as
                    // entered, and horizon as the even integer from FarTacExecute.
                    if (file.FileName == "camera.conf")
                    {
                        VirtualFile vFile = (VirtualFile)file;
                        vFile.SetValue<double>("main", "rollAngle", rollRadian);
                        vFile.SetValue<double>("main", "cameraHeight", cameraHeight);
                        vFile.SetValue<int>("main", "horizonFull", horizonFull);
                        if(_calibMetadata.SetupPosition == ShieldUnitPositions.MainCamUpCenter)
                        {
                            // Center camera: each wheel distance is half the width times a factor,
                            // and the driving side decides which factor goes to which wheel;
                            // right-hand driving uses WheelFactor1 for the left wheel.
                            vFile.SetValue<double>("main", "leftWheel", (_vehicleWidthValue / 2) * (_calibMetadata.DrivingSide == DrivingSide.Right ? _calibMetadata.WheelFactor1 : _calibMetadata.WheelFactor2));
                            vFile.SetValue<double>("main", "rightWheel", (_vehicleWidthValue / 2) * (_calibMetadata.DrivingSide == DrivingSide.Right ? _calibMetadata.WheelFactor2 : _calibMetadata.WheelFactor1));
                        }
                        if (_calibMetadata.SetupPosition == ShieldUnitPositions.Left40CmSide || _calibMetadata.SetupPosition == ShieldUnitPositions.Right40CmSide)
                        {
                            // Corner cameras: the edge distance belongs to the camera's own side
                            // and the rest of the width to the other. Example: width 2.4 m, left
                            // corner, edge 0.5 m gives left 0.5 and right 1.9 before the factors.
                            var left = _calibMetadata.SetupPosition == ShieldUnitPositions.Left40CmSide ? _distanceToFrontOrEdgeValue : _vehicleWidthValue - _distanceToFrontOrEdgeValue;
                            var right = _calibMetadata.SetupPosition == ShieldUnitPositions.Right40CmSide ? _distanceToFrontOrEdgeValue : _vehicleWidthValue - _distanceToFrontOrEdgeValue;
                            left = left * (_calibMetadata.DrivingSide == DrivingSide.Right ? _calibMetadata.WheelFactor1 : _calibMetadata.WheelFactor2);
                            right = right * (_calibMetadata.DrivingSide == DrivingSide.Right ? _calibMetadata.WheelFactor2 : _calibMetadata.WheelFactor1);

                            vFile.SetValue<double>("main", "leftWheel", left);
                            vFile.SetValue<double>("main", "rightWheel", right);
                        }

                        // Report field ids come from the lookup table by field and file name, and
                        // a missing row yields a null id. The reported roll is rounded to three
                        // decimals, while the file keeps full precision.
                        var rollAngleTableId = _icData.LookupTables.AppTypeFsFields.Where((x) => x.FsFieldName == "rollAngle" && x.FsFileName == "etc/camera.conf")?.FirstOrDefault()?.InstallationSoftwareAppTypeFsFieldId;
                        var horizonFullTableId = _icData.LookupTables.AppTypeFsFields.Where((x) => x.FsFieldName == "horizonFull" && x.FsFileName == "etc/camera.conf")?.FirstOrDefault()?.InstallationSoftwareAppTypeFsFieldId;
                        var cameraHeightTableId = _icData.LookupTables.AppTypeFsFields.Where((x) => x.FsFieldName == "cameraHeight" && x.FsFileName == "etc/camera.conf")?.FirstOrDefault()?.InstallationSoftwareAppTypeFsFieldId;
                        _stageReport.AddOrUpdatedField(rollAngleTableId, Math.Round(rollRadian, 3));
                        _stageReport.AddOrUpdatedField(horizonFullTableId, horizonFull);
                        _stageReport.AddOrUpdatedField(cameraHeightTableId, cameraHeight);

                    }
                }
                // Every file, changed or not, is queued with FSIO_BURNING_FILE_ERROR as its
                // starting result, so a file counts as written only if WriteFiles replaces that
                // entry with NO_ERROR.
                res.Add(file, TAPILAN.Structs.TAPI_result_e.FSIO_BURNING_FILE_ERROR);
            }

            // The whole profile is written in one call with the system serial number; the overall
            // result goes to LastWriteChanged and is converted by TapiResultFromWriteFilesResult
            // for the caller.
            var result = _mtFfsIo.WriteFiles(ref res, _icData.SystemInfo.SerialNumber.SerialNumber, SwitchAppType_e.IGNORE_SWITCH_APP);
            LastWriteChanged(result);

            if (result == WriteFiles_Result_e.no_error)
            {
                foreach (var r in res)
                {
                    if (r.Value == TAPILAN.Structs.TAPI_result_e.NO_ERROR)
                    {
                        _stageReport.AddFile(r.Key.FullFileName, Encoding.Default.GetBytes(r.Key.ToString()), _icData.LookupTables.AppReportFileTypes.Where(x => x.Name == "Text File").Select(x => x.AppReportFileTypeId).FirstOrDefault());
                    }
                }
            }
            TAPILAN.Structs.TAPI_result_e retVal = MT_FfsIo.TapiResultFromWriteFilesResult(result);
            return retVal;
        }
        /// <summary>
        /// The sensor name includes its quote marks, matching how entries appear inside the meio
        /// sensors list, so Contains and Replace work on the quoted form.
        /// </summary>
        const string IMS_LEFTRIGHT_WARNING = "\"IMS_ME8_LeftRight_LED_Warning\"";

        /// <summary>
        /// Adjusts the meio CAN2 sensors, protocols and protocolOffsets and the IMS
        /// LEFT_RIGHT_INDICATOR section for split display. Which branch runs depends on whether
        /// SplitDisplay is allowed and whether the position is a sender, a receiver or neither; the
        /// protocol lists are then rebuilt from protocolDict.
        /// </summary>
        private void updateProfileAccordingToDisplay()
        {
            //set meio file
            var meio = _profileSelectionModel.FilesInProfile.FirstOrDefault((f => f.FileName.Contains("meio.cfg")));
            // Both files are found by a substring of the file name; when absent, new empty
            // VirtualFile objects are used in their place.
            var IMS = _profileSelectionModel.FilesInProfile.FirstOrDefault((f => f.FileName.Contains("IMS.cfg")));
            if (meio == null)
            {
                meio = new VirtualFile("meio.cfg");
            }
            if( IMS == null)
            {
                IMS = new VirtualFile("IMS.cfg");
            }
            // When the profile's meio has no sensors value, the device's mnt/meio.cfg is read and
            // parsed line by line to get it; if reading fails, an empty list "{  }" is used.
            var sensors = ((VirtualFile)meio).GetValue<string>("CAN2", "sensors", string.Empty);
            if(sensors == string.Empty)
            {
                var meioString = string.Empty;
                var readRes = MT_FfsIo.Instance.ReadFile("mnt/meio.cfg", ref meioString);
                if(readRes == TAPILAN.Structs.TAPI_result_e.NO_ERROR)
                {
                    var config = new VirtualFile("meio.cfg", meioString.TrimEnd().Split('\n'));
                    sensors = config.GetValue<string>("CAN2", "sensors", string.Empty);
                }
                else
                {
                    sensors = "{  }";
                }
            }

            // Lists use the form "{ a, b }": the braces are stripped and the rest split on ", ".
            // Example: protocols "{ A, B }" with offsets "{ 5 }" give A→5 and B→null, because a
            // protocol past the end of the offsets has no offset.
            var protocols = ((VirtualFile)meio).GetValue<string>("CAN2", "protocols", string.Empty).Replace("{ ", string.Empty).Replace(" }", string.Empty).Split(new string[] { ", " }, StringSplitOptions.None);
            var offsets = ((VirtualFile)meio).GetValue<string>("CAN2", "protocolOffsets", string.Empty).Replace("{ ", string.Empty).Replace(" }", string.Empty).Split(new string[] { ", " }, StringSplitOptions.None);
            var protocolDict = new Dictionary<string, string>();
            for (int i=0; i<protocols.Length; i++)
            {
                string offset = i < offsets.Length ? offsets[i] : null;
                // Dictionary.Add throws if the protocols list names the same protocol twice.
                protocolDict.Add(protocols[i], offset);
            }

            //set left right protocols
            if (!_icData.FeaturesDenied.Contains("SplitDisplay") && _generalSettings.SplitDisplaySenderPositions.Contains(_profileSelectionModel.CalibMetadata.SetupPosition.ToString()))
            {
                // A sender never keeps the warning sensor, split display or not; both forms,
                // preceded by ", " or followed by ",", are removed.
                if (sensors.Contains(IMS_LEFTRIGHT_WARNING))
                {
                    sensors = sensors.Replace($", {IMS_LEFTRIGHT_WARNING}", "").Replace($"{IMS_LEFTRIGHT_WARNING},", "");
                    meio.SetValue("CAN2", "sensors", sensors);
                }

                if (_profileSelectionModel.SplitDisplayEnabled)
                {
                    // Pedestrian edges are half the overlap-adjusted width, shifted by the centre
                    // offset (DistanceToCenter in centimetres, divided by 100). Example: width 2.5, factor 1,
                    // offset 0.2 and centre "10" give left 1.35 − 0.1 = 1.25 and right −(1.35 +
                    // 0.1) = −1.45.
                    var centerOffset = GetInCentimeters(Convert.ToDouble(DistanceToCenter)) / 100;
                    var left_e_ped = ((_vehicleWidthValue * _generalSettings.OverlapFactor + _generalSettings.OverlapOffset) / 2) - centerOffset;
                    var right_ped = -1.0 * ((_vehicleWidthValue * _generalSettings.OverlapFactor + _generalSettings.OverlapOffset) / 2 + centerOffset);

                    // In split mode AfterMarket is dropped and every remaining protocol's offset
                    // is replaced by its Split value from ProtocolsAndOffsets, looked up without
                    // quote marks and falling back to the default entry.
                    protocolDict.Remove("\"AfterMarket\"");

                    foreach (var key in protocolDict.ToList())
                    {

                        var splitVal = _generalSettings.ProtocolsAndOffsets.TryGetValue(key.Key.Replace("\"", string.Empty), out ProtocolInfo info) ? info.Split : _generalSettings.ProtocolsAndOffsets["default"].Split;
                        protocolDict[key.Key] = splitVal;
                    }

                    // The warning protocol is added or overwritten with its own Split value, again
                    // falling back to the default entry.
                    var imsShitVal = _generalSettings.ProtocolsAndOffsets.TryGetValue(IMS_LEFTRIGHT_WARNING.Replace("\"", String.Empty), out ProtocolInfo IMSinfo) ? IMSinfo.Split : _generalSettings.ProtocolsAndOffsets["default"].Split;
                    protocolDict[IMS_LEFTRIGHT_WARNING] = imsShitVal;

                    // An ID is generated for a side only when that side has no rear camera: an
                    // existing rear camera gives 0, otherwise the configured receiver ID.
                    IMS.SetValue("LEFT_RIGHT_INDICATOR", "generateAMforLeftID", _profileSelectionModel.RearLeftExist ? "0" : _generalSettings.SplitDisplayReceiverPositions.Left.Id);
                    IMS.SetValue("LEFT_RIGHT_INDICATOR", "generateAMforRightID", _profileSelectionModel.RearRightExist ? "0" : _generalSettings.SplitDisplayReceiverPositions.Right.Id);
                    IMS.SetValue("LEFT_RIGHT_INDICATOR", "enabled", "true");
                    IMS.SetValue("LEFT_RIGHT_INDICATOR", "positionOfUnit", "0");
                    IMS.SetValue("LEFT_RIGHT_INDICATOR", "leftPedDZAMStart", left_e_ped.ToString("0.##", CultureInfo.InvariantCulture));
                    IMS.SetValue("LEFT_RIGHT_INDICATOR", "leftPedFCWEdge", left_e_ped.ToString("0.##", CultureInfo.InvariantCulture));
                    IMS.SetValue("LEFT_RIGHT_INDICATOR", "leftPedDZEdge", left_e_ped.ToString("0.##", CultureInfo.InvariantCulture));
                    IMS.SetValue("LEFT_RIGHT_INDICATOR", "rightPedDZAMStart", right_ped.ToString("0.##", CultureInfo.InvariantCulture));
                    IMS.SetValue("LEFT_RIGHT_INDICATOR", "rightPedFCWEdge", right_ped.ToString("0.##", CultureInfo.InvariantCulture));
                    IMS.SetValue("LEFT_RIGHT_INDICATOR", "rightPedDZEdge", right_ped.ToString("0.##", CultureInfo.InvariantCulture));
                }
                else
                {
                    // Sender without split display: the warning protocol is removed, every
                    // protocol gets its Regular value, AfterMarket is put back with its Regular
                    // value, and the indicator is disabled with every edge set to 0.
                    protocolDict.Remove(IMS_LEFTRIGHT_WARNING);

                    foreach (var key in protocolDict.ToList())
                    {
                        var nonSplitVal = _generalSettings.ProtocolsAndOffsets.TryGetValue(key.Key.Replace("\"", string.Empty), out ProtocolInfo info) ? info.Regular : _generalSettings.ProtocolsAndOffsets["default"].Regular;
                        protocolDict[key.Key] = nonSplitVal;
                    }

                    var regularVal = _generalSettings.ProtocolsAndOffsets.TryGetValue("AfterMarket", out ProtocolInfo info2) ? info2.Regular : _generalSettings.ProtocolsAndOffsets["default"].Regular;
                    protocolDict["\"AfterMarket\""] = regularVal;

                    #region imsconfig
                    IMS.SetValue("LEFT_RIGHT_INDICATOR", "generateAMforLeftID", "0");
                    IMS.SetValue("LEFT_RIGHT_INDICATOR", "generateAMforRightID", "0");
                    IMS.SetValue("LEFT_RIGHT_INDICATOR", "enabled", "false");
                    IMS.SetValue("LEFT_RIGHT_INDICATOR", "positionOfUnit", "0");
                    IMS.SetValue("LEFT_RIGHT_INDICATOR", "leftPedDZAMStart", "0");
                    IMS.SetValue("LEFT_RIGHT_INDICATOR", "leftPedFCWEdge", "0");
                    IMS.SetValue("LEFT_RIGHT_INDICATOR", "leftPedDZEdge", "0");
                    IMS.SetValue("LEFT_RIGHT_INDICATOR", "rightPedDZAMStart", "0");
                    IMS.SetValue("LEFT_RIGHT_INDICATOR", "rightPedFCWEdge", "0");
                    IMS.SetValue("LEFT_RIGHT_INDICATOR", "rightPedDZEdge", "0");
                    #endregion
                }
            }

            //set LEFT RIGHT INDICATOR in IMS
            else if (!_icData.FeaturesDenied.Contains("SplitDisplay") && (_generalSettings.SplitDisplayReceiverPositions.Left.Position == _profileSelectionModel.CalibMetadata.SetupPosition.ToString() || _generalSettings.SplitDisplayReceiverPositions.Right.Position == _profileSelectionModel.CalibMetadata.SetupPosition.ToString()))
            {
                // Receiver: the warning protocol is removed and ID generation is zeroed in both
                // modes; only the sensor list and enabled/positionOfUnit depend on split display.
                protocolDict.Remove(IMS_LEFTRIGHT_WARNING);
                IMS.SetValue("LEFT_RIGHT_INDICATOR", "generateAMforLeftID", "0");
                IMS.SetValue("LEFT_RIGHT_INDICATOR", "generateAMforRightID", "0");

                if (_profileSelectionModel.SplitDisplayEnabled)
                {
                    //Add visual warning
                    if(!sensors.Contains(IMS_LEFTRIGHT_WARNING))
                    {
                        // The warning is inserted before the closing " }", so "{ A }" becomes "{
                        // A, W }" with W the quoted sensor name.
                        sensors = sensors.Replace(" }", $", {IMS_LEFTRIGHT_WARNING} }}");
                        meio.SetValue("CAN2", "sensors", sensors);
                    }

                    IMS.SetValue("LEFT_RIGHT_INDICATOR", "enabled", "true");
                    // Unit position is −1 when the setup position's enum name contains "Left",
                    // otherwise 1.
                    IMS.SetValue("LEFT_RIGHT_INDICATOR", "positionOfUnit", _profileSelectionModel.CalibMetadata.SetupPosition.ToString().Contains("Left") ? "-1" : "1");
                }
                else
                {
                    //Remove visual warning
                    if(sensors != null && sensors.Contains(IMS_LEFTRIGHT_WARNING))
                    {
                        sensors = sensors.Replace($", {IMS_LEFTRIGHT_WARNING}", "").Replace($"{IMS_LEFTRIGHT_WARNING},", "");
                        meio.SetValue("CAN2", "sensors", sensors);
                    }
                    
                    IMS.SetValue("LEFT_RIGHT_INDICATOR", "enabled", "false");
                    IMS.SetValue("LEFT_RIGHT_INDICATOR", "positionOfUnit", "0");
                }
            }
            else
            {
                // Any other position, or a denied SplitDisplay feature: the warning is removed
                // from both lists and the indicator is reset to disabled with every value 0.
                protocolDict.Remove(IMS_LEFTRIGHT_WARNING);

                //Remove visual warning
                if(sensors != null && sensors.Contains(IMS_LEFTRIGHT_WARNING))
                {
                    sensors = sensors.Replace($", {IMS_LEFTRIGHT_WARNING}", "").Replace($"{IMS_LEFTRIGHT_WARNING},", "");
                    meio.SetValue("CAN2", "sensors", sensors);
                }

                IMS.SetValue("LEFT_RIGHT_INDICATOR", "generateAMforLeftID", "0");
                IMS.SetValue("LEFT_RIGHT_INDICATOR", "generateAMforRightID", "0");
                IMS.SetValue("LEFT_RIGHT_INDICATOR", "enabled", "false");
                IMS.SetValue("LEFT_RIGHT_INDICATOR", "positionOfUnit", "0");
                IMS.SetValue("LEFT_RIGHT_INDICATOR", "leftPedDZAMStart", "0");
                IMS.SetValue("LEFT_RIGHT_INDICATOR", "leftPedFCWEdge", "0");
                IMS.SetValue("LEFT_RIGHT_INDICATOR", "leftPedDZEdge", "0");
                IMS.SetValue("LEFT_RIGHT_INDICATOR", "rightPedDZAMStart", "0");
                IMS.SetValue("LEFT_RIGHT_INDICATOR", "rightPedFCWEdge", "0");
                IMS.SetValue("LEFT_RIGHT_INDICATOR", "rightPedDZEdge", "0");
            }

            //get the dict to a String structure as we want.
            StringBuilder sb = new StringBuilder("{ ");
            StringBuilder sb2 = new StringBuilder("{ ");

            // Protocols with an offset are written first, then those without, so the n-th offset
            // still pairs with the n-th protocol. Example: A→5, B→null, C→7 produce protocols "{
            // A, C, B }" and offsets "{ 5, 7 }".
            foreach (var protocol in protocolDict.ToList().Where(e => e.Value != null))
            {
                sb.Append($"{protocol.Key}, ");
                sb2.Append($"{protocol.Value}, ");
            }
            foreach (var protocol in protocolDict.ToList().Where(e => e.Value == null))//this item doesn't have offset.
            {
                sb.Append($"{protocol.Key}, ");
            }
            // When at least one item was appended, the trailing ", " is cut by shortening twice;
            // an empty list ends as "{  }".
            if (!(sb.ToString().IndexOf(",") < 0))
            {
                sb.Length--;
                sb.Length--;
            }
            if (!(sb2.ToString().IndexOf(",") < 0))
            {
                sb2.Length--;
                sb2.Length--;
            }
            sb.Append(" }");
            sb2.Append(" }");
            meio.SetValue("CAN2", "protocols", sb.ToString());
            meio.SetValue("CAN2", "protocolOffsets", sb2.ToString());
        }

        private string getBsthrLong(PCWDataValues pcwDataValues)
        {
            // Returns the PCW long threshold as invariant-culture text, or null for positions
            // outside the side and corner groups. Side cameras looking backward use the clamped
            // vehicle length minus the front distance; forward-looking ones use the front distance
            // itself.
            string bsThrLong = string.Empty;
            double distance = 0;
            if(IsLeftOrRightCam)
            {
                if (_calibMetadata.LookingDirection == LookingDirection.Backward)
                {
                    // Example: length 12 m with limits 5 to 10 clamps to 10, and minus front
                    // distance 2 gives 8; factor 1.5 and offset 0.5 then give 12.5.
                    distance = _vehicleLengthValue < pcwDataValues.BSthrLongMin ? pcwDataValues.BSthrLongMin : _vehicleLengthValue;
                    distance = distance > pcwDataValues.BSthrLongMax ? pcwDataValues.BSthrLongMax :  distance;
                    distance -=_distanceToFrontOrEdgeValue;
                }
                else
                {
                    distance = _distanceToFrontOrEdgeValue;
                }
                bsThrLong = ((distance) * pcwDataValues.BSthrLongFactor + pcwDataValues.BSthrLongOffset).ToString(CultureInfo.InvariantCulture);
            }
            else if(IsCornerLeftOrRightCam)
            {
                // Corner cameras use width minus edge distance, with the offset added before
                // multiplying by the factor, unlike the side formula: width 3, edge 1, offset 0.5
                // and factor 2 give 5.
                bsThrLong = ((_vehicleWidthValue - _distanceToFrontOrEdgeValue + pcwDataValues.BSthrLongOffset) * pcwDataValues.BSthrLongFactor).ToString(CultureInfo.InvariantCulture);
            }
            else
            {
                bsThrLong = null;
            }
            return bsThrLong;
        }
        #endregion
        private int RoundToEvenInt(double val)
        {
            // Rounds to an even integer: Convert.ToInt32 rounds half to even, and an odd result is
            // moved one step toward the original value. Examples: 38.8 → 39 → 38; 39.2 → 39 → 40;
            // 7.0 → 7 → 6; 6.5 → 6. Values outside the int range throw OverflowException.
            var intVal = Convert.ToInt32(val);
            if(intVal % 2 != 0)
            {
                if (val > intVal)
                {
                    intVal++;
                }
                else
                {
                    intVal--;
                }
            }
            return intVal;
        }

        private byte[] GetByteArrayFromImage(Bitmap image)
        {
            // JPEG bytes used for every image attached to the report, matching the .jpg names
            // given to ReportImage.
            using (var imageStream = new MemoryStream())
            {
                image.Save(imageStream, ImageFormat.Jpeg);
                imageStream.Position = 0;
                return imageStream.ToArray();
            }
        }

        public void Detach()
        {
            // Stops the video attach started by StartCamera or RenewAttach.
            _mtSeeQAttach.Detach(false);
        }

        public TAPILAN.Structs.TAPI_result_e RenewAttach()
        {
            // Runs on the caller's thread. The ps command probes the connection; if it fails, the
            // online session and library are closed, the library is reopened and Detach called
            // before one more probe, and only a successful probe leads to a new video attach.
            string str = string.Empty;
            TAPILAN.Structs.TAPI_result_e error = TAPILAN.Structs.TAPI_result_e.NO_ERROR;
            
            error = _mtEyeSphereCommand.ps(ref str);
            if (error != TAPILAN.Structs.TAPI_result_e.NO_ERROR)
            {
                _mtSeeQAttach.TapilanWrapper.closeOnline();
                _mtSeeQAttach.TapilanWrapper.libClose(true);
                _mtSeeQAttach.TapilanWrapper.LibReopen();
                error = _mtSeeQAttach.TapilanWrapper.Detach();
                if (error == TAPILAN.Structs.TAPI_result_e.NO_ERROR)
                {
                    error = _mtEyeSphereCommand.ps(ref str);
                }
            }
            if (error == TAPILAN.Structs.TAPI_result_e.NO_ERROR)
            {
                // The renewed attach reuses GetImage for frames but passes no error callback, and
                // it does not show the loading or disconnected images as StartCamera does.
                error = _mtSeeQAttach.AttachToVideo(this.GetImage, null);
            }
            return error;
        }
        #endregion

        internal void CameraFixedExecute()
        {
            // Saves the current overlay: the grid frame with the blue line is reported as
            // YawPosition.jpg. CameraFixedEnabled is turned off here and ValidateInputs keeps it
            // off from now on.
            CameraFixed = true;
            CameraFixedEnabled = false;
            OnPropertyChanged("LensDepthEnabled");
            ReportImage("YawPosition.jpg", _lastImageGrid);
        }

        private void ReportImage(string fileName, Bitmap img)
        {
            // A null image, as before the first frame, is skipped; otherwise the JPEG is attached
            // under the Camera Image report file type.
            if (img == null)
                return;
            _stageReport.AddFile(fileName, GetByteArrayFromImage(img), _icData.LookupTables.AppReportFileTypes.Where(x => x.Name == "Camera Image").Select(x => x.AppReportFileTypeId).FirstOrDefault());
        }

        internal void EditCameraDeltaExecute()
        {
            // Enables the lens depth field; the notification is raised here because
            // CameraDeltaEnable's setter raises none.
            CameraDeltaEnable = true;
            OnPropertyChanged("CameraDeltaEnable");
        }

    }
}
