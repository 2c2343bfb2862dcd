/*
 * Pts starts as 34 null slots, the same count as TAC_Input's Target; length is not set by this
 * class.
 */
namespace IxteVo.TAC
{
    public class TAC_Line
    {
        public TAC_Point[] Pts;
        public int length;

        public TAC_Line()
        {
            this.Pts = new TAC_Point[34];
        }

        public override string ToString()
        {
            return this.Pts.ToString();
        }

        public TAC_Point[] getPoints()
        {
            return this.Pts;
        }
    }
}
