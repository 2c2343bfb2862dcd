/*
 * Holds an integer point with sign and code; its lowercase toString does not override ToString.
 */
namespace IxteVo.TAC
{
    public class TAC_Point
    {
        public int X;
        public int Y;
        public int sign;
        public int code;

        public string toString()
        {
            return "X = " + X + ", Y = " + Y + ", sign = " + sign + ", code = " + code;
        }
    }
}
