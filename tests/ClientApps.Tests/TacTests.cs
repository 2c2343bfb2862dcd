using System;
using AlvoMex;
using IxteVo.TAC;
using Xunit;

namespace ClientApps.Tests
{
    public class TacTests
    {
        // A camera 150 cm high with its horizon on the centre row 135 of a 320x270 image looks at the pole
        // straight ahead. Corner k of the pole is at 100 + (33 - k) * 5 cm, so it is seen on row
        // 135 + (k - 23) * s, s being the square size in pixels at the pole's distance. The pole is two
        // checker columns meeting at x0; the panels beside it are dark where the Target code of the square
        // above corner k says the side is darker (2 = left, 1 = right). Edges fall on pixel centres.
        private static byte[] PoleImage(int x0, int s)
        {
            int[] code = new TAC_Input().Target;
            var img = new byte[320 * 270];
            for (int p = 0; p < img.Length; p++)
                for (int q = 0; q < 4; q++)
                {
                    double u = p % 320 - 0.25 + 0.5 * (q & 1) - x0, v = p / 320 - 0.25 + 0.5 * (q >> 1) - (135 - 23 * s);
                    int c = (int)Math.Floor(u / s), r = (int)Math.Floor(v / s) + 1;
                    bool white = c < -2 || c > 1 || r > 34 ? true
                        : c == -1 || c == 0 ? ((r + c) & 1) != 0
                        : ((r < 0 || r > 33 ? 0 : code[r]) & (c < 0 ? 2 : 1)) == 0;
                    img[p] += (byte)(white ? 63 : 0);
                }
            return img;
        }

        [Fact]
        public void CloseAndFarTargetsGiveTheHorizonHeightAndNoRoll()
        {
            var tac = new Tac();
            var input = new TAC_Input { CarHood = 255 };

            Assert.Equal(TAC_Status.NO_TAC_ERROR, tac.CalculateImageCommand(input, PoleImage(160, 12), tac.CloseTacLine, TargetPosition.Close));
            Assert.Equal(TAC_Status.NO_TAC_ERROR, tac.CalculateImageCommand(input, PoleImage(150, 8), tac.FarTacLine, TargetPosition.Far));

            Assert.Equal(TAC_Status.NO_TAC_ERROR, Assert.Single(tac.GetFOE(1.5)));
            Assert.Equal(135, tac.FOE_Y, 3);
            Assert.Equal(160, tac.FOE_X);
            Assert.InRange(tac.CalculatedCameraHeight, 149, 150); // floored cm
            Assert.Equal(0, tac.Roll);
            Assert.Equal(TAC_Status.CAMERA_HEIGHT_MISMATCH_ERROR, Assert.Single(tac.validateTACValues(1.2)));
        }

        [Fact]
        public void TargetsTakenInTheWrongOrderAreReported()
        {
            var tac = new Tac();
            var input = new TAC_Input { CarHood = 255 };
            tac.CalculateImageCommand(input, PoleImage(160, 8), tac.CloseTacLine, TargetPosition.Close);
            tac.CalculateImageCommand(input, PoleImage(160, 12), tac.FarTacLine, TargetPosition.Far);

            Assert.Equal(TAC_Status.SWITCH_CLOSE_FAR_TAC_ERROR, Assert.Single(tac.GetFOE(1.5)));
        }

        [Fact]
        public void BlankImageFindsNoLine()
        {
            Assert.Equal(TAC_Status.LINE_NOT_FOUND_TAC_ERROR,
                new Tac().CalculateImageCommand(new TAC_Input { CarHood = 255 }, new byte[320 * 270], new TAC_Line(), TargetPosition.Close));
        }
    }
}
