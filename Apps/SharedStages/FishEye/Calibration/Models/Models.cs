/*
 * Defines the two-valued driving side and looking direction enums used by calibration models.
 */
namespace Apps.SharedStages.FishEye.Calibration.Models
{
    public enum DrivingSide
    {
        Left,   
        Right,     
    }

    public enum LookingDirection
    {
        Forward,   
        Backward,     
    }
}
