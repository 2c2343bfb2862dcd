/*
 * Holds four double results, FOE_X, FOE_Y, CalculatedCameraHeight and Roll, each starting at zero.
 */
namespace IxteVo.TAC
{
    public class TAC_Output
    {
        public double FOE_X;
        public double FOE_Y;
        public double CalculatedCameraHeight;
        public double Roll;

        public TAC_Output()
        {
            this.FOE_X = 0;
            this.FOE_Y = 0;
            this.CalculatedCameraHeight = 0;
            this.Roll = 0;
        }
    }
}
