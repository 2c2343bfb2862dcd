namespace Apps.SharedStages.FishEye.Calibration.Models
{
    /// <summary>
    /// The PCW blind-spot length values of one layer (layer 0 serves layers without their own).
    /// </summary>
    public class PCWDataValues
    {
        public int Layer { get; set; }
        public double BSthrLongMin { get; set; }
        public double BSthrLongMax { get; set; }
        public double BSthrLongFactor { get; set; }
        public double BSthrLongOffset { get; set; }
    }
}
