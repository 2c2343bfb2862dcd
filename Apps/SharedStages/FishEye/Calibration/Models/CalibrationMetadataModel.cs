using SOLSANEX.SharedModels;
using System.Collections.Generic;

namespace Apps.SharedStages.FishEye.Calibration.Models
{
    /// <summary>
    /// The calibration limits and camera data of a profile unit, read from the profile's metadata
    /// JSON. Distances are in metres, the lens depth in centimetres.
    /// </summary>
    public class CalibrationMetadataModel
    {
        public ShieldUnitPositions SetupPosition { get; set; }
        public LookingDirection LookingDirection { get; set; }
        public DrivingSide DrivingSide { get; set; }
        /// <summary>
        /// NaN when the profile gives no lens depth; the installer then enters it.
        /// </summary>
        public double LensDepth { get; set; } = double.NaN;
        public double MinCameraHeight { get; set; }
        public double MaxCameraHeight { get; set; }
        public double MinDistanceToFrontOrEdge { get; set; }
        public double MaxDistanceToFrontOrEdge { get; set; }
        public double MinVehicleLength { get; set; }
        public double MaxVehicleLength { get; set; }
        public double MinVehicleWidth { get; set; }
        public double MaxVehicleWidth { get; set; }
        public double MaxDistanceToCenter { get; set; }
        public double FoeyMax { get; set; }
        public double FoeyMin { get; set; }
        public double RollMax { get; set; }
        public double EdgeCameraCms1 { get; set; }
        public double EdgeCameraCms2 { get; set; }
        public double EdgeCameraPix1 { get; set; }
        public double EdgeCameraPix2 { get; set; }
        public int YawPosition { get; set; }
        public double WheelFactor1 { get; set; }
        public double WheelFactor2 { get; set; }
        public List<int> PCWLayers { get; set; } = new List<int>();
        public List<PCWDataValues> PCWDataValues { get; set; }
    }
}
