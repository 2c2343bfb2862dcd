/*
 * Holds the input settings for a TAC calculation, with defaults set in the constructor. Target is
 * filled with a fixed 34-value pattern, and Target_Length records that count. CarWheelBase, the
 * two windshield distances, CameraHeight and CarHood are left at zero.
 */
namespace IxteVo.TAC
{
    public class TAC_Input
    {
        public int localMaxRegion;
        public int MinSquareSizePixels;
        public int MaxPairDist;
        public int numPts;
        public int[] Target;
        public int Target_Length;
        public int fw;
        public int squareSizeCM;
        public int targetBottomCM;
        public int invertedTargetBottomCM;
        public double RollMaxAllowed;
        public double CarWheelBase;
        public double Camera2LeftWindshield;
        public double Camera2RightWindshield;
        public double CameraHeight;
        public int ImageHeight;
        public int ImageWidth;
        public int CarHood;

        public TAC_Input()
        {
            Target = new int[34];
            localMaxRegion = 4;
            MinSquareSizePixels = 6;
            MaxPairDist = 50;

            numPts = 6;

            int[] tmp = new int[] {1,1,1,0,0,0,0,0,1,1,1,1,1,3,3,3,3,3,3,3,3,3,2,2,2,2,2,0,0,0,0,0,2,2}; //tmp array for creating Target

            // Copies value by value into Target's own 34-slot array; tmp must hold at least 34
            // values.
            for(int i = 0; i < 34; i++)
                Target[i] = tmp[i];      

            Target_Length = 34;
            squareSizeCM = 5;
            targetBottomCM = 100;
            invertedTargetBottomCM = 174;
            RollMaxAllowed = 0.025;
            fw = 5;
            ImageHeight = 270;
            ImageWidth = 320;
        }
    }
}
