/*
 * Finds a vertical column of alternating-sign saddle points in grey images of a close and a far
 * target, then combines the two columns into focus-of-expansion coordinates, a camera height and a
 * roll slope, and checks them against limits. The Bitmap overload of CalculateImageCommand turns
 * the bitmap into bytes, then findLineOnePole builds a normalised Hessian-determinant response,
 * keeps thresholded local maxima that correlate with a two-by-two quadrant pattern, groups them
 * into one vertical line and places that line on the target's code sequence. Each result is
 * written into the stored close or far TAC_Line together with a pass flag. GetFOE must come after
 * both a close and a far call, because getCalibrationfrom2Lines reads both stored lines and fills
 * the shared TAC_Output that validateTACValues and the read-only properties report.
 */
using System;
using System.Collections.Generic;
using AlvoMex;
using System.Drawing;

namespace IxteVo.TAC
{
    /// <summary>
    /// Keeps state between calls: the shared TAC_Input filled through the wrapper properties, the
    /// last close and far lines, the pass flags and the calibration output, so later calls see what
    /// earlier calls wrote.
    /// </summary>
    public class Tac
    {
        #region private members
        /// <summary>
        /// When set, validateTACValues calls this with no arguments in place of the built-in FOE_Y
        /// window test; it must read whatever it needs on its own.
        /// </summary>
        private ValidateFOEYCallback _validateFOEYCallback;

        /// <summary>
        /// findVertLinesOfPtsTallTarget allocates twice this many point slots (34) when a line has
        /// none, and getCameraHeight uses twice this value in the car-target height formula.
        /// </summary>
        public const int TAC_TARGET_LENGTH = 17;
        /// <summary>
        /// Image size is overwritten by every Bitmap call; all other fields come from the wrapper
        /// setters.
        /// </summary>
        private TAC_Input _tac_input;
        /// <summary>
        /// Written only by getCalibrationfrom2Lines and its helpers, and read back through FOE_X,
        /// FOE_Y, Roll and CalculatedCameraHeight.
        /// </summary>
        private TAC_Output _tac_output;
        /// <summary>
        /// Filled in place by the Bitmap overload for the close target and read by GetFOE as the
        /// close line; the same object lives for the whole instance.
        /// </summary>
        private TAC_Line _tac_line_close;
        /// <summary>
        /// Filled in place by the Bitmap overload for the far target and read by GetFOE as the far
        /// line.
        /// </summary>
        private TAC_Line _tac_line_far;

        /// <summary>
        /// True only while the latest close call returned NO_TAC_ERROR; cleared by ResetTacStatus.
        /// </summary>
        private bool _close_passed;
        private bool _far_passed;
        /// <summary>
        /// Largest allowed absolute pixel distance between FOE_X and the image's centre column.
        /// </summary>
        private const double _foexMax = 18.0;

        //Hardcode limits in tac
        public double _foeyMax { get; set; } = 10.0;

        /// <summary>
        /// Together with _foeyMax this forms a signed window around the centre row: FOE_Y -
        /// ImageHeight/2 must lie in [-10, 10] by default. It is only used when no callback is
        /// given.
        /// </summary>
        public double _foeyMin { get; set; } = -10.0;
        /// <summary>
        /// validateTACValues converts this to radians, so the default 3 becomes about 0.0524, and
        /// compares the result with the absolute Roll.
        /// </summary>
        public double _rollMaxInDegrees = 3.0;
        /// <summary>
        /// Largest allowed difference between the close and far slopes from getCameraRollFromLine,
        /// in the same dx/dy units those slopes use.
        /// </summary>
        private double MaxFarCloseRollDiff = 0.025;
        /// <summary>
        /// Compared with camHeight minus CalculatedCameraHeight/100, so the tolerance is in
        /// camHeight's units after that division by 100.
        /// </summary>
        private double _cameraHeightTolerance = 0.03;
        #endregion private members

        #region constructor

        /// <summary>
        /// Without a callback, FOE_Y is checked against the _foeyMin/_foeyMax window.
        /// </summary>
        public Tac(double cameraHeightTolerance = 0.03)
        {
            Init(cameraHeightTolerance);
        }

        /// <summary>
        /// The callback takes over the FOE_Y check in validateTACValues; every other check stays
        /// the same.
        /// </summary>
        public Tac(ValidateFOEYCallback validateFOEYCallback, double cameraHeightTolerance = 0.03)
        {
            _validateFOEYCallback = validateFOEYCallback;
            Init(cameraHeightTolerance);
        }

        /// <summary>
        /// Both lines start with Pts null; the first successful line search allocates their point
        /// arrays.
        /// </summary>
        private void Init(double cameraHeightTolerance)
        {
            _tac_input = new TAC_Input();
            _tac_output = new TAC_Output();
            _tac_line_far = new TAC_Line();
            _tac_line_close = new TAC_Line();
            _cameraHeightTolerance = cameraHeightTolerance;
        }

        #endregion constructor

        /// <summary>
        /// calculates a requested image with tac algorithm
        /// </summary>
        /// <param name="inputStr">please use contructor and setter and getter instead</param>
        /// <param name="image"></param>
        /// <param name="ResLine1">please use close_tac_line or far_tac_line</param>
        /// <param name="target"></param>
        /// <returns></returns>
        public AlvoMex.TAC_Status CalculateImageCommand(TAC_Input inputStr, byte[] image, TAC_Line ResLine1, TargetPosition target)
        {
            // Works on the caller's input and on a raw row-major byte array of
            // ImageHeight*ImageWidth grey values. The stored lines and pass flags change only if
            // ResLine1 is one of the stored lines; with a null ResLine1 only the status comes
            // back.
            return CalculateTAC_LL(inputStr, image, target, ResLine1);
        }

        /// <summary>
        /// finds the tac line of a close or a far target in an acquired image
        /// </summary>
        /// <param name="image"></param>
        /// <param name="target">CLOSE_TARGET / FAR_TARGET</param>
        /// <returns></returns>
        public AlvoMex.TAC_Status CalculateImageCommand(Bitmap image, TargetPosition target)
        {
            // Pass flags and stored lines are updated exactly as in the three-argument overload;
            // only the out line is discarded.
            return CalculateImageCommand(image, target, out TAC_Line dummyLine);
        }

        /// <summary>
        /// finds the tac line of a close or a far target in an acquired image
        /// </summary>
        /// <param name="image"></param>
        /// <param name="tacLine">use close_tac_line and/or far_tac_line instead</param>
        /// <param name="target">CLOSE_TARGET / FAR_TARGET</param>
        /// <returns></returns>
        public AlvoMex.TAC_Status CalculateImageCommand(Bitmap image, TargetPosition target, out TAC_Line tacLine)
        {
            // Copying the bitmap size first makes findLineOnePole's arrays match the pixel array.
            // It also sets the centre that validateTACValues later compares FOE_X and FOE_Y with.
            _tac_input.ImageWidth = image.Width;
            _tac_input.ImageHeight = image.Height;

            // The stored line object is passed by reference and filled in place, so CloseTacLine
            // or FarTacLine and the out parameter all show the same result.
            TAC_Line line = (target == TargetPosition.CLOSE_TARGET) ? _tac_line_close : _tac_line_far;

            var res = CalculateTAC_LL(_tac_input, getPixel(image), target, line);
            tacLine = line;

            if (target == TargetPosition.CLOSE_TARGET)
            {
                // Any status other than NO_TAC_ERROR clears the flag, even if an earlier close
                // call had passed.
                _close_passed = res == AlvoMex.TAC_Status.NO_TAC_ERROR;
            }
            else
            {
                _far_passed = res == AlvoMex.TAC_Status.NO_TAC_ERROR;
            }

            return res;
        }

        /// <summary>
        /// tests the calculated parameters for every known error as described in the system specification for pelritec
        /// </summary>
        /// <param name="camHeight"></param>
        /// <returns></returns>
        public List<TAC_Status> validateTACValues(double camHeight)
        {
            // Every failing check adds its own status instead of stopping at the first one, so
            // several errors can come back together.
            List<TAC_Status> res = new List<TAC_Status>();

            // Example: camHeight 1.25 and CalculatedCameraHeight 130 give 1.30, a difference of
            // 0.05, which is above the 0.03 default and adds a height mismatch.
            if (Math.Abs(camHeight - CalculatedCameraHeight / 100.0) > _cameraHeightTolerance)
            {
                res.Add(TAC_Status.CAMERA_HEIGHT_MISMATCH_ERROR);
            }

            // ImageWidth/2 is integer division; at width 640 the centre is 320, so an FOE_X of 340
            // is 20 away and fails the 18-pixel limit.
            if (Math.Abs(FOE_X - (ImageWidth / 2)) > _foexMax)
            {
                res.Add(TAC_Status.FOEX_MIN_MAX_ERROR);
            }
            if (_validateFOEYCallback is null)
            {
                // The test is signed, not absolute. At height 480 the centre is 240: FOE_Y 251
                // gives +11 > 10 and fails, and 229 gives -11 < -10 and fails.
                if ((FOE_Y - (ImageHeight / 2)) > _foeyMax || (FOE_Y - ImageHeight / 2) < _foeyMin)
                {
                    res.Add(TAC_Status.FOEY_MIN_MAX_ERROR);
                }
            }
            else
            {
                if (!_validateFOEYCallback())
                {
                    res.Add(TAC_Status.FOEY_MIN_MAX_ERROR);
                }
            }
            // Roll is the dx/dy slope of the close line and is compared directly with the radian
            // limit.
            if (Math.Abs(Roll) > (Math.PI / 180.0) * _rollMaxInDegrees)
            {
                res.Add(TAC_Status.ROLL_ANGLE_TOO_LARGE_ERROR);
            }

            // The list is never empty; an empty error set is reported as a single NO_TAC_ERROR.
            if (res.Count == 0)
            {
                res.Add(TAC_Status.NO_TAC_ERROR);
            }

            return res;
        }

        /// <summary>
        /// resets the close farr passed status
        /// </summary>
        public void ResetTacStatus()
        {
            // Only the flags are cleared; stored lines and calibration output keep their values.
            _close_passed = false;
            _far_passed = false;
        }

        /// <summary>
        /// takes a grey level bitmap and returns it anr array for processing of pelritec algorithm
        /// </summary>
        /// <param name="image"></param>
        /// <returns></returns>
        private byte[] getPixel(Bitmap image)
        {
            // One byte per pixel, stored row by row at index r*Width + c, which is the layout
            // findLineOnePole reads back.
            byte[] pixelArray = new byte[image.Width * image.Height];
            for (int r = 0; r < image.Height; r++)
            {
                for (int c = 0; c < image.Width; c++)
                {
                    // Any exception from GetPixel is swallowed, and that pixel keeps its default
                    // value of 0.
                    try
                    {
                        // Only the green channel is used, which gives the grey level when the
                        // bitmap's channels are equal.
                        pixelArray[r * image.Width + c] = image.GetPixel(c, r).G;
                    }
                    catch
                    {
                    }
                }
            }
            return pixelArray;
        }

        /// <summary>
        /// executes pelritec's tac algorithm
        /// </summary>
        /// <param name="inputStr"></param>
        /// <param name="image"></param>
        /// <param name="mE_TargetPosition"></param>
        /// <param name="ResLine1"></param>
        /// <returns></returns>
        private TAC_Status CalculateTAC_LL(TAC_Input inputStr, byte[] image, TargetPosition mE_TargetPosition, TAC_Line ResLine1)
        {
            // Both point arrays have a fixed capacity of 1000 entries, each filled with an empty
            // TAC_Point before the search.
            var maxArrLength = 1000;
            TAC_Status res = TAC_Status.NO_TAC_ERROR;

            // Data objects
            int InitialCandidatePtsIndex = 0;
            // The two counters are passed by value, so the counts set inside findLineOnePole stay
            // there; only the arrays' contents are shared.
            int VerifiedSaddlePtsIndex = 0;
            TAC_Point[] InitialCandidatePts = new TAC_Point[maxArrLength];
            TAC_Point[] VerifiedSaddlePts = new TAC_Point[maxArrLength];
            for (int i = 0; i < maxArrLength; i++)
            {
                InitialCandidatePts[i] = new TAC_Point();
                VerifiedSaddlePts[i] = new TAC_Point();
            }

            // With a null line, a local one is filled and thrown away, so the caller gets only the
            // status.
            if (ResLine1 == null)
                ResLine1 = new TAC_Line();

            res = findLineOnePole(image, inputStr, ResLine1, InitialCandidatePts, InitialCandidatePtsIndex, VerifiedSaddlePts, VerifiedSaddlePtsIndex, mE_TargetPosition);

            return res;

        }

        /// <summary>
        /// finds line in tac iamge as defined by pelritec
        /// </summary>
        /// <param name="_image"></param>
        /// <param name="inputStr"></param>
        /// <param name="line1"></param>
        /// <param name="InitialCandidatePts"></param>
        /// <param name="Ilength"></param>
        /// <param name="VerifiedSaddlePts"></param>
        /// <param name="Vlength"></param>
        /// <param name="mE_TargetPosition"></param>
        /// <returns></returns>
        private TAC_Status findLineOnePole(byte[] _image, TAC_Input inputStr, TAC_Line line1,
                TAC_Point[] InitialCandidatePts, int Ilength, TAC_Point[] VerifiedSaddlePts,
                int Vlength, TargetPosition mE_TargetPosition)
        {

            // Sets the status only from the line grouping and target alignment steps; none of the
            // earlier image steps change it.
            TAC_Status res = TAC_Status.NO_TAC_ERROR;
            double[,] image = null;
            double[,] TempImage = null;
            double[,] CalcImage = null;
            double[,] localMaxMat = null;
            double[,] newTempMatrix = null;

            // parameters
            int fw = inputStr.fw;
            // fw is the half-size of the quadrant window in verifySaddleCorr2 and the lower limit
            // on point spacing. MaxPairDist is the upper spacing limit, numPts is how many
            // alternating points form a group, and Target with Target_Length is the expected
            // alignment-code sequence.
            int MaxPairDist = inputStr.MaxPairDist;

            int numPts = inputStr.numPts;
            int[] Target = inputStr.Target;
            int Target_Length = inputStr.Target_Length;

            // image processing
            image = new double[inputStr.ImageHeight, inputStr.ImageWidth];
            TempImage = new double[inputStr.ImageHeight, inputStr.ImageWidth];

            // Rebuilds the row-major bytes as a 2D array and scales image to 0..1, so a byte of
            // 128 becomes about 0.502.
            for (int i = 0; i < inputStr.ImageHeight; i++)
            {
                for (int j = 0; j < inputStr.ImageWidth; j++)
                {
                    image[i, j] = _image[i * inputStr.ImageWidth + j];
                    TempImage[i, j] = _image[i * inputStr.ImageWidth + j];
                    image[i, j] = image[i, j] / 255.0;
                }
            }

            // The response is negative where the local curvatures have opposite signs, as at a
            // saddle, and positive at blobs.
            CalcImage = det_hessian(image, inputStr.ImageHeight, inputStr.ImageWidth);

            // The threshold for local maxima is the sample standard deviation of the whole
            // response image.
            double t = STD(CalcImage, inputStr.ImageHeight, inputStr.ImageWidth);

            // Find the image's local maximum points
            newTempMatrix =
                scalarMatrixManipulation(Operation.MULTIPLY, CalcImage,
                       -1.0, inputStr.ImageHeight, inputStr.ImageWidth);
            // Negating the response turns saddles into positive peaks, so the maximum search below
            // finds them.
            CalcImage = newTempMatrix;
            int counter = 0;

            // Uses an 11-by-11 neighbourhood (half-size 5) and only considers values above t. Each
            // result row holds x in column 0 and y in column 1, in row-major scan order.
            localMaxMat = getLocalMax2D(ref counter, CalcImage, inputStr.ImageHeight, inputStr.ImageWidth, 5, t);

            // Only the local copy of Ilength changes; the first counter entries of
            // InitialCandidatePts are overwritten.
            Ilength = counter;

            for (int i = 0; i < Ilength; i++)
            {
                InitialCandidatePts[i].X = (int)localMaxMat[i, 0];
                InitialCandidatePts[i].Y = (int)localMaxMat[i, 1];
                InitialCandidatePts[i].sign = 0;
            }

            //find verified saddle points
            newTempMatrix = new double[counter, 3];

            int verifiedCounter = 0;
            // newTempMatrix now collects x, y and the saddle sign of each accepted candidate,
            // packed from row 0.
            for (int i = 0; i < counter; i++)
            {
                // Rejects points within 2*fw of any border, since verifySaddleCorr2 reads fw
                // pixels on every side. The point must also sit above the CarHood row (smaller y).
                // Example: with fw 8 and width 640, x must lie strictly between 16 and 624.
                if (localMaxMat[i, 0] > (2 * fw) && localMaxMat[i, 1] > (2 * fw) &&
                    localMaxMat[i, 0] < (inputStr.ImageWidth - (2 * fw)) &&
                    localMaxMat[i, 1] < (inputStr.ImageHeight - (2 * fw)) &&
                    localMaxMat[i, 1] < inputStr.CarHood)
                {

                    // Returns +1 or -1 for the quadrant orientation, or 0 when the correlation
                    // magnitude is at most 0.7; 0 drops the point.
                    var x = verifySaddleCorr2(image, inputStr.ImageHeight, inputStr.ImageWidth,
                               (int)localMaxMat[i, 0], (int)localMaxMat[i, 1], fw);
                    if (x != 0)
                    {
                        newTempMatrix[verifiedCounter, 0] = localMaxMat[i, 0];
                        newTempMatrix[verifiedCounter, 1] = localMaxMat[i, 1];
                        newTempMatrix[verifiedCounter, 2] = x;
                        verifiedCounter++;
                    }
                }
            }

            // Like Ilength, Vlength is a by-value parameter, and the verified points are copied
            // from row 0 of newTempMatrix.
            Vlength = verifiedCounter;
            for (int i = 0; i < Vlength; i++)
            {
                VerifiedSaddlePts[i].X = (int)newTempMatrix[i, 0];
                VerifiedSaddlePts[i].Y = (int)newTempMatrix[i, 1];
                VerifiedSaddlePts[i].sign = (int)newTempMatrix[i, 2];
            }

            // extract valid vertical lines
            if (res == TAC_Status.NO_TAC_ERROR)
            {
                // The return value is the number of accepted groups; anything other than exactly
                // one (none, or several) counts as line not found.
                int tmp = findVertLinesOfPtsTallTarget(VerifiedSaddlePts,
                    Vlength, fw, MaxPairDist, numPts,
                    Target_Length, line1);
                if (tmp != 1)
                    res = TAC_Status.LINE_NOT_FOUND_TAC_ERROR;
            }

            // The target alignment gives the final status, so a line that was found can still end
            // as LINE_MISMATCH_TAC_ERROR.
            if (res == TAC_Status.NO_TAC_ERROR)
                res = alignLineWithTarget(line1, Target, Target_Length, image, numPts);

            image = null;
            TempImage = null;

            return res;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="image"></param>
        /// <param name="height"></param>
        /// <param name="width"></param>
        /// <returns></returns>
        private double[,] det_hessian(double[,] image, int height, int width)
        {

            // Horizontal difference kernel, averaged over three rows; the y kernel below is its
            // transpose. The smoothing kernel's weights add up to 16 and are not normalised.
            double[,] Gaussian2dx = new double[,]{{-0.25, 0, 0.25},
                                      { -0.25, 0,  0.25},
                                      { -0.25, 0,  0.25}};

            double[,] Gaussian2dy = { {-0.25,-0.25,-0.25},
                                      { 0,   0,    0},
                                      { 0.25, 0.25,0.25} };    //gaussian kernel 2D around Y axis.

            double[,] gaussian2dxy = { {1,2,1},
                                        {2,4,2},
                                        {1,2,1} };                    //Gaussian kernel 2D around X and Y axis.

            double[,] Gx = null;
            double[,] Gy = null;
            double[,] Lxy_b = null;
            double[,] Lxy = null;
            double[,] pixel = null;
            double[,] sub_Array1 = null;
            double[,] ver_Array1 = null;
            double[,] sub_Array2 = null;
            double[,] sub_Array3 = null;

            // Gx and Gy are the first derivatives in x and y.
            Gx = nFilter2(image, Gaussian2dx, height, width, 3, 3);

            Gy = nFilter2(image, Gaussian2dy, height, width, 3, 3);

            // Applying the x kernel to Gx gives the second x derivative; the next line gives the
            // second y derivative.
            Lxy_b = nFilter2(Gx, Gaussian2dx, height, width, 3, 3);

            Lxy = nFilter2(Gy, Gaussian2dy, height, width, 3, 3);

            // Gx filtered with the y kernel gives the mixed derivative.
            pixel = nFilter2(Gx, Gaussian2dy, height, width, 3, 3);

            // The smoothed first derivatives replace Gx and Gy and are used only in the
            // denominator below.
            sub_Array1 = nFilter2(Gx, gaussian2dxy, height, width, 3, 3);
            Gx = sub_Array1;  //  Lxz 

            sub_Array1 = nFilter2(Gy, gaussian2dxy, height, width, 3, 3);
            Gy = sub_Array1; //  Lyz 

            // Second x derivative times second y derivative; the mixed term squared is subtracted
            // next, giving the Hessian determinant.
            sub_Array2 = MatrixManipulation(Operation.MULTIPLY,
                                   Lxy_b, Lxy, height, width);

            sub_Array1 = scalarMatrixManipulation(Operation.POWER,
                       pixel, 2.0, height, width);

            ver_Array1 = MatrixManipulation(Operation.MINUS, sub_Array2,
                           sub_Array1, height, width);
            sub_Array2 = ver_Array1;

            ver_Array1 = scalarMatrixManipulation(Operation.POWER,
                       Gx, 2.0, height, width);

            // The denominator is 1 + Gx^2 + Gy^2, which is at least 1, so the division below never
            // divides by zero.
            sub_Array1 = scalarMatrixManipulation(Operation.PLUS,
                       ver_Array1, 1.0, height, width);

            ver_Array1 = scalarMatrixManipulation(Operation.POWER,
                       Gy, 2.0, height, width);

            sub_Array3 = MatrixManipulation(Operation.PLUS, sub_Array1,
                           ver_Array1, height, width);

            // Result = determinant / (1 + squared smoothed gradient), which damps responses where
            // the gradient is strong.
            ver_Array1 = MatrixManipulation(Operation.DIVISION, sub_Array2,
                           sub_Array3, height, width);

            return ver_Array1;

        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="A"></param>
        /// <param name="B"></param>
        /// <param name="heightA"></param>
        /// <param name="widthA"></param>
        /// <param name="heightB"></param>
        /// <param name="widthB"></param>
        /// <returns></returns>
        private double[,] nFilter2(double[,] A, double[,] B, int heightA, int widthA, int heightB, int widthB)
        {

            // Correlates A with kernel B (the kernel is not flipped) and writes each sum at the
            // kernel centre. Pixels never reached stay 0.
            double[,] Zmat = new double[heightA, widthA];
            double Xval, Yval;
            // For a 3-by-3 kernel, ceil(3/2) - 1 = 1, so each sum lands one row and one column in
            // from the window's top-left corner.
            int centerB_x = (int)Math.Ceiling((double)widthB / 2.0) - 1;
            int centerB_y = (int)Math.Ceiling((double)heightB / 2.0) - 1;
            double sum = 0;

            // For a 3-by-3 kernel, rows 1 to heightA-3 are written, while rows 0, heightA-2 and
            // heightA-1 (and the matching columns) stay 0.
            for (int row = 0; row < heightA - heightB; row++)
            {
                for (int col = 0; col < widthA - widthB; col++)
                {
                    sum = 0;
                    for (int i = 0; i < heightB; i++)
                    {
                        for (int j = 0; j < widthB; j++)
                        {
                            Xval = A[row + i, col + j];
                            Yval = B[i, j];
                            sum += Xval * Yval;
                        }
                    }

                    int center_i = row + centerB_y;
                    int center_j = col + centerB_x;
                    Zmat[center_i, center_j] = (sum);
                }
            }
            return Zmat;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="A"></param>
        /// <param name="rows"></param>
        /// <param name="cols"></param>
        /// <returns></returns>
        private double STD(double[,] A, int rows, int cols)
        {
            double sum = 0;
            // Returns 0 only when both sizes are zero.
            if (rows == 0 && cols == 0)
                return 0;

            double mean = mean2(A, rows, cols);
            for (int i = 0; i < rows; i++)
            {
                for (int j = 0; j < cols; j++)
                {
                    sum += Math.Pow((A[i, j] - mean), 2);
                }
            }

            // Sample form with n - 1; for a 640x480 image the factor is 1/307199.
            double std = 1.0 / (rows * cols - 1);
            std = Math.Sqrt(sum * std);
            return std;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="operation"></param>
        /// <param name="A"></param>
        /// <param name="scalar"></param>
        /// <param name="height"></param>
        /// <param name="width"></param>
        /// <returns></returns>
        private double[,] scalarMatrixManipulation(Operation operation, double[,] A, double scalar, int height, int width)
        {

            // Applies the operation to each element with the scalar and returns a new matrix; an
            // operation not listed in the switch leaves 0s.
            double[,] C_MAT = new double[height, width];

            for (int i = 0; i < height; i++)
            {
                for (int j = 0; j < width; j++)
                {
                    switch (operation)
                    {
                        case Operation.PLUS:
                            C_MAT[i, j] = Convert.ToDouble(A[i, j]) + Convert.ToDouble(scalar);
                            break;
                        case Operation.MINUS:
                            C_MAT[i, j] = Convert.ToDouble(A[i, j]) - Convert.ToDouble(scalar);
                            break;
                        case Operation.MULTIPLY:
                            C_MAT[i, j] = Convert.ToDouble(A[i, j]) * Convert.ToDouble(scalar);
                            break;
                        case Operation.DIVISION:
                            C_MAT[i, j] = Convert.ToDouble(A[i, j]) / Convert.ToDouble(scalar);
                            break;
                        case Operation.POWER:
                            C_MAT[i, j] = Math.Pow(Convert.ToDouble(A[i, j]), scalar);
                            break;
                    }
                }
            }

            return C_MAT;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="counter"></param>
        /// <param name="image"></param>
        /// <param name="height"></param>
        /// <param name="width"></param>
        /// <param name="filterW"></param>
        /// <param name="t"></param>
        /// <returns></returns>
        private double[,] getLocalMax2D(ref int counter, double[,] image, int height, int width, int filterW, double t)
        {

            double[,] tempMat = null;
            double[,] smallMat = null;
            double[,] sub_Array2 = null;

            // The count is reset here and raised once for each accepted maximum.
            counter = 0;

            tempMat = new double[height, width];

            // Scratch window for the (2*filterW+1)-square neighbourhood, reused for every pixel.
            smallMat = new double[(2 * filterW) + 1, (2 * filterW) + 1];
            // Sized for every pixel being a maximum; rows past counter stay 0.
            sub_Array2 = new double[height * width, 2];

            // Skips a border of filterW pixels so the window never leaves the image.
            for (int row = filterW; row < height - filterW; row++)
            {
                for (int col = filterW; col < width - filterW; col++)
                {
                    if (image[row, col] > t)
                    {
                        for (int i = 0; i < (2 * filterW) + 1; i++)
                        {
                            for (int j = 0; j < (2 * filterW) + 1; j++)
                            {
                                smallMat[i, j] = image[row - filterW + i, col - filterW + j];
                            }
                        }

                        // Zeroing the centre compares the pixel only with its neighbours, and the
                        // strict > below means a tie with any neighbour rejects it.
                        smallMat[filterW, filterW] = 0.0;

                        // maxInMatrix starts from -1, but only pixels above t reach this test.
                        if (image[row, col] > maxInMatrix(smallMat, 2 * filterW + 1, 2 * filterW + 1))
                        {
                            tempMat[row, col] = 1.0;
                            counter = counter + 1;
                        }
                    }
                }
            }

            if (counter > 0)
            {
                int myCounter = 0;

                // Scanning in row-major order lists the maxima sorted by y, then by x.
                for (int i = 0; i < height; i++)
                    for (int j = 0; j < width; j++)
                        if (tempMat[i, j] == 1)
                        {
                            // Column 0 is the x (column) index and column 1 the y (row) index.
                            sub_Array2[myCounter, 0] = j;
                            sub_Array2[myCounter, 1] = i;
                            myCounter++;
                        }

                tempMat = null;
                smallMat = null;

                return (sub_Array2);
            }

            tempMat = null;
            smallMat = null;

            // Both branches return the same array; with no maxima it is all zeros and counter is
            // 0.
            return (sub_Array2);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="image"></param>
        /// <param name="height"></param>
        /// <param name="width"></param>
        /// <param name="X"></param>
        /// <param name="Y"></param>
        /// <param name="fw"></param>
        /// <returns></returns>
        private int verifySaddleCorr2(double[,] image, int height, int width, int X, int Y, int fw)
        {

            double[,] weightMat = null;
            double[,] subImage = null;

            // A 2fw-square window whose top-left is (X-fw, Y-fw), so the point sits where four
            // fw-by-fw quadrants meet.
            int smallMatSizeY = fw * 2;
            int smallMatSizeX = fw * 2;

            weightMat = new double[smallMatSizeY, smallMatSizeX];
            subImage = new double[smallMatSizeY, smallMatSizeX];

            for (int i = 0; i < smallMatSizeY; i++)
            {
                for (int j = 0; j < smallMatSizeX; j++)
                {
                    // The weight pattern is 0 in the top-left and bottom-right quadrants and 1 in
                    // the top-right and bottom-left.
                    if (i < fw)
                    {
                        if (j < fw)
                        {
                            weightMat[i, j] = 0;
                        }
                        else
                        {
                            weightMat[i, j] = 1;
                        }
                    }
                    else
                    {
                        if (j < fw)
                        {
                            weightMat[i, j] = 1;
                        }
                        else
                        {
                            weightMat[i, j] = 0;
                        }
                    }
                }
            }

            for (int i = 0; i < smallMatSizeY; i++)
            {
                for (int j = 0; j < smallMatSizeX; j++)
                {
                    subImage[i, j] = image[Y - fw + i, X - fw + j];
                }
            }

            // Pearson correlation of the window with the pattern. A uniform window makes it 0/0 =
            // NaN, which fails the test below and returns 0.
            var D2 = corr2(subImage, weightMat, smallMatSizeY, smallMatSizeX);

            weightMat = null;
            subImage = null;

            // A correlation above 0.7 means the top-right and bottom-left are brighter (+1); below
            // -0.7 means the opposite diagonal is brighter (-1).
            if (Math.Abs(D2) > 0.7)
            {
                if (D2 > 0)
                    return 1;
                else
                    return -1;
            }

            return 0;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="VerifiedSaddlePts"></param>
        /// <param name="VerifiedSaddlePtsCounter"></param>
        /// <param name="fw"></param>
        /// <param name="maxPairDist"></param>
        /// <param name="numPts"></param>
        /// <param name="Target_Length"></param>
        /// <param name="line1"></param>
        /// <returns></returns>
        private int findVertLinesOfPtsTallTarget(TAC_Point[] VerifiedSaddlePts,
            int VerifiedSaddlePtsCounter, int fw, int maxPairDist,
            int numPts, int Target_Length, TAC_Line line1)
        {

            // A field-by-field copy of the points, so their X and sign can be cleared to mark them
            // used without touching the caller's array.
            TAC_Point[] temp = new TAC_Point[VerifiedSaddlePtsCounter];
            int ptCounter;
            int[] signOfMult;
            int nextIndex;
            int slope;
            int[] near;

            for (int i = 0; i < VerifiedSaddlePtsCounter; i++)
            {
                temp[i] = new TAC_Point();
            }

            ptCounter = Target_Length;

            for (int i = 0; i < VerifiedSaddlePtsCounter; i++)
            {
                temp[i].X = VerifiedSaddlePts[i].X;
                temp[i].Y = VerifiedSaddlePts[i].Y;
                temp[i].sign = VerifiedSaddlePts[i].sign;
            }

            // Allocates 2*TAC_TARGET_LENGTH slots only on first use; later calls reuse the array
            // and reset its first Target_Length slots.
            if (line1.Pts == null)
                line1.Pts = new TAC_Point[TAC_TARGET_LENGTH * 2];

            for (int i = 0; i < ptCounter; i++)
            {
                line1.Pts[i] = new TAC_Point();
                line1.Pts[i].X = 0;
                line1.Pts[i].Y = 0;
                line1.Pts[i].sign = 0;
            }

            line1.length = Target_Length;

            // Alternating pattern starting at -1; numPts 4 gives [-1, 1, -1, 1].
            signOfMult = new int[numPts];
            nextIndex = -1;
            for (int i = 0; i < numPts; i++)
            {
                signOfMult[i] = nextIndex;
                nextIndex *= -1;
            }

            int locCounter = 0;

            near = new int[VerifiedSaddlePtsCounter];
            // Slides a strip along x, testing x strictly between i and i+7 for i from 5 to 299.
            // Used points have X set to 0 and so never match again.
            for (int i = 5; i < 300; i++)
            {

                int counterOfNear = 0;
                for (int j = 0; j < VerifiedSaddlePtsCounter; j++)
                {
                    if (temp[j].X > i && temp[j].X < i + 7)
                    {
                        near[counterOfNear] = j;
                        counterOfNear++;
                    }
                }

                // Enough points in the narrow strip triggers a second gathering over the wider
                // strip (i, i+10).
                if (counterOfNear >= numPts)
                {

                    // now we can find good points coordinates with the proper size **
                    counterOfNear = 0;
                    for (int j = 0; j < VerifiedSaddlePtsCounter; j++)
                    {
                        if (temp[j].X > i && temp[j].X < i + 10)
                        {
                            near[counterOfNear] = j;
                            counterOfNear++;
                        }
                    }

                    TAC_Point[] near_temp = new TAC_Point[counterOfNear];
                    for (int k = 0; k < counterOfNear; k++)
                    {
                        near_temp[k] = temp[near[k]];
                    }

                    // Sorting top to bottom makes consecutive entries neighbouring points along
                    // the column.
                    sortPtsArrayByY(near_temp, counterOfNear);

                    // Tests each run of numPts consecutive points. The dot product with the
                    // pattern reaches +numPts or -numPts only when the signs strictly alternate,
                    // starting with either sign. Example: signs [1,-1,1,-1] give -4, so the
                    // absolute value is 4.
                    for (int j = 0; j <= counterOfNear - numPts; j++)
                    {
                        int sum = 0;
                        for (int k = 0; k < numPts; k++)
                            sum += near_temp[j + k].sign * signOfMult[k];


                        if (Math.Abs(sum) == numPts)
                        {

                            TAC_Point[] copy_temp = new TAC_Point[numPts];
                            Array.Copy(near_temp, j, copy_temp, 0, Math.Min(numPts, counterOfNear - j));

                            // The run must also pass the spacing checks in verifyVertLine before
                            // it counts as a line.
                            if (verifyVertLine(copy_temp, numPts, fw, maxPairDist))
                            {
                                locCounter++;

                                // Copies every point from the run's start to the end of the strip,
                                // not just the numPts in the run, into the line from slot 0. A
                                // later accepted group would overwrite these slots.
                                for (int k = 0; k < counterOfNear - j; k++)
                                {
                                    line1.Pts[k] = new TAC_Point();
                                    line1.Pts[k].X = near_temp[j + k].X;
                                    line1.Pts[k].Y = near_temp[j + k].Y;
                                    line1.Pts[k].sign = near_temp[j + k].sign;
                                    line1.Pts[k].code = near_temp[j + k].code;
                                }

                                // near_temp holds references to temp's points, so zeroing their
                                // signs stops further runs in this strip from matching.
                                for (int k = j; k < counterOfNear; k++)
                                    near_temp[k].sign = 0;

                                // Setting X to 0 takes every point of this strip out of all later
                                // strips.
                                for (int k = 0; k < counterOfNear; k++)
                                    temp[near[k]].X = 0;

                            }
                        }
                    }

                    if (near_temp != null)
                        near_temp = null;
                }
            }

            // findLineOnePole accepts only a count of exactly 1.
            return locCounter;

        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="line1"></param>
        /// <param name="Target"></param>
        /// <param name="Target_Length"></param>
        /// <param name="TempImage"></param>
        /// <param name="numPts"></param>
        /// <returns></returns>
        private TAC_Status alignLineWithTarget(TAC_Line line1, int[] Target, int Target_Length, double[,] TempImage, int numPts)
        {

            double scaleFactorForSize = 0.5;
            int length = 0;

            // Counts the filled slots; the slots that were reset and not copied into have sign 0.
            for (int i = 0; i < Target_Length; i++)
                if (line1.Pts[i].sign != 0)
                    length++;

            TAC_Point[] shortPts = new TAC_Point[length];
            for (int i = 0; i < length; i++)
            {
                shortPts[i] = new TAC_Point();
            }

            length = 0;
            for (int i = 0; i < Target_Length; i++)
            {
                if (line1.Pts[i].sign != 0)
                {
                    shortPts[length].X = line1.Pts[i].X;
                    shortPts[length].Y = line1.Pts[i].Y;
                    shortPts[length].sign = line1.Pts[i].sign;
                    // Code -1 marks the points copied back into the line below.
                    shortPts[length].code = -1;
                    length++;
                }
            }


            // Only the first numPts points of the line are used to measure alignment.
            TAC_Point[] tempPts = new TAC_Point[numPts];
            for (int i = 0; i < numPts; i++)
            {
                tempPts[i] = new TAC_Point();
            }

            for (int i = 0; i < Math.Min(shortPts.Length, numPts); i++)
            {
                tempPts[i].X = shortPts[i].X;
                tempPts[i].Y = shortPts[i].Y;
                tempPts[i].sign = shortPts[i].sign;
                tempPts[i].code = shortPts[i].code;
            }

            double poleHalfSize = 0.0;
            // Adds the numPts-1 vertical gaps but divides by numPts. Example: Y 100, 120, 140, 160
            // with numPts 4 gives 60/4 = 15.
            for (int i = 1; i < numPts; i++)
            {
                poleHalfSize += tempPts[i].Y - tempPts[i - 1].Y;

            }

            poleHalfSize = poleHalfSize / numPts;
            // Continuing the example: floor(7.5 + 0.5) = 8, so n = 7 and each box is 15 by 15.
            double x_size = Math.Floor((double)((poleHalfSize / 2.0) + 0.5));

            int n = (int)x_size - 1;

            int xSize = 2 * n + 1;
            int[] x = new int[xSize];
            for (int i = 0; i < xSize; i++)
                x[i] = i - n;

            int[] y = new int[xSize];
            for (int i = 0; i < xSize; i++)
            {
                // Row offsets lie entirely at or above the point. In the example, floor(0.5*15) =
                // 7 gives offsets -14..0.
                y[i] = i - n - (int)(Math.Floor(scaleFactorForSize * poleHalfSize));
            }

            int[] aligned = new int[numPts];
            for (int i = 0; i < numPts; i++)
            {
                double sum1 = 0.0;
                double sum2;
                double sum3;

                for (int ii = 0; ii < xSize; ii++)
                {
                    for (int jj = 0; jj < xSize; jj++)
                    {
                        // sum1 is the brightness of the box above the point; sum2 and sum3 use the
                        // same box shifted left and right by floor(poleHalfSize + x_size) pixels
                        // (23 in the example).
                        sum1 += TempImage[(int)(tempPts[i].Y + y[jj]), (int)(tempPts[i].X + x[ii])];
                    }
                }

                sum2 = 0.0;
                for (int ii = 0; ii < xSize; ii++)
                {
                    for (int jj = 0; jj < xSize; jj++)
                    {
                        sum2 += TempImage[(int)(tempPts[i].Y + y[jj]),
                            (int)(tempPts[i].X + x[ii] - Math.Floor(poleHalfSize + x_size))];
                    }
                }

                sum3 = 0.0;
                for (int ii = 0; ii < xSize; ii++)
                {
                    for (int jj = 0; jj < xSize; jj++)
                    {
                        sum3 += TempImage[(int)(tempPts[i].Y + y[jj]),
                            (int)(tempPts[i].X + x[ii] + Math.Floor(poleHalfSize + x_size))];
                    }
                }

                // Code 0..3: +2 when the left box is darker than the centre and +1 when the right
                // box is darker.
                aligned[i] = 0;
                if (sum2 < sum1) aligned[i] = aligned[i] + 2;
                if (sum3 < sum1) aligned[i] = aligned[i] + 1;
            }

            // Tries offsets 0 to Target_Length-numPts-1, counting how many of the numPts codes
            // differ from Target at that offset.
            int numTrials = Target_Length - numPts;
            int[] err = new int[numTrials];

            for (int i = 0; i < numTrials; i++)
            {
                err[i] = 0;
                for (int j = 0; j < numPts; j++)
                {
                    if (aligned[j] != Target[i + j])
                    {
                        err[i]++;
                    }
                }
            }

            // The start value is above any possible error count; the strict > keeps the lowest
            // offset when several tie.
            int err_best = Target_Length;
            int bestTrial = 0;

            for (int i = 0; i < numTrials; i++)
            {
                if (err_best > err[i])
                {
                    err_best = err[i];
                    bestTrial = i;
                }
            }


            // Clears the first Target_Length slots so the points can be placed again at the chosen
            // offset.
            for (int i = 0; i < Target_Length; i++)
            {
                line1.Pts[i].X = 0;
                line1.Pts[i].Y = 0;
                line1.Pts[i].sign = 0;
                line1.Pts[i].code = 0;
            }

            int tempLength = length;
            // Caps the number of points placed so they stay within Target_Length + 1 positions
            // from bestTrial.
            if (Target_Length - bestTrial + 1 < length)
                tempLength = Target_Length - bestTrial + 1;


            // Each point lands at index bestTrial + i, so a slot index gives the point's position
            // on the target. The check below stops at the end of the array.
            for (int i = 0; i < tempLength; i++)
            {
                if (!((i + bestTrial) < line1.Pts.Length))
                {
                    break;
                }
                line1.Pts[i + bestTrial].X = shortPts[i].X;
                line1.Pts[i + bestTrial].Y = shortPts[i].Y;
                line1.Pts[i + bestTrial].sign = shortPts[i].sign;
                line1.Pts[i + bestTrial].code = shortPts[i].code;
            }

            if (err != null)
                err = null;

            if (aligned != null)
                aligned = null;

            if (y != null)
                y = null;

            if (x != null)
                x = null;

            if (tempPts != null)
                tempPts = null;

            if (shortPts != null)
                shortPts = null;

            // Succeeds only when all numPts codes match at the best offset; the line keeps its
            // placed points either way.
            if (err_best == 0)
                return TAC_Status.NO_TAC_ERROR;
            else
                return TAC_Status.LINE_MISMATCH_TAC_ERROR; // if the target have been found but its line wasnt valid
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="matrix"></param>
        /// <param name="height"></param>
        /// <param name="width"></param>
        /// <returns></returns>
        private double maxInMatrix(double[,] matrix, int height, int width)
        {
            // The start value of -1 means a matrix whose values are all at most -1 returns -1.
            double max = -1;
            for (int i = 0; i < height; i++)
                for (int j = 0; j < width; j++)
                    if (matrix[i, j] > max)
                    {
                        max = matrix[i, j];
                    }

            return (max);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="operation"></param>
        /// <param name="A"></param>
        /// <param name="B"></param>
        /// <param name="height"></param>
        /// <param name="width"></param>
        /// <returns></returns>
        private double[,] MatrixManipulation(Operation operation, double[,] A, double[,] B, int height, int width)
        {

            // Element-wise operation on two matrices of the same size; any division by zero
            // follows IEEE rules and gives infinity or NaN.
            double[,] Z_MAT = new double[height, width];

            for (int i = 0; i < height; i++)
            {
                for (int j = 0; j < width; j++)
                {
                    switch (operation)
                    {
                        case Operation.PLUS:
                            Z_MAT[i, j] = (double)A[i, j] + (double)B[i, j];
                            break;
                        case Operation.MINUS:
                            Z_MAT[i, j] = (double)A[i, j] - (double)B[i, j];
                            break;
                        case Operation.MULTIPLY:
                            Z_MAT[i, j] = (double)A[i, j] * (double)B[i, j];
                            break;
                        case Operation.DIVISION:
                            Z_MAT[i, j] = (double)A[i, j] / (double)B[i, j];
                            break;
                    }
                }
            }

            return Z_MAT;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="A"></param>
        /// <param name="height"></param>
        /// <param name="width"></param>
        /// <returns></returns>
        private double corr2(double[,] A, double[,] B, int height, int width)
        {
            // Pearson correlation coefficient of A and B over the given size.
            double sum = 0;
            double varA = 0;
            double varB = 0;

            double meanA = mean2(A, height, width);
            double meanB = mean2(B, height, width);

            for (int i = 0; i < height; i++)
            {
                for (int j = 0; j < width; j++)
                {
                    sum = sum + ((A[i, j] - meanA) * (B[i, j] - meanB));
                    varA += Math.Pow(A[i, j] - meanA, 2);
                    varB += Math.Pow(B[i, j] - meanB, 2);
                }
            }

            // The product of the two sums of squared deviations; if either is 0, the result is
            // NaN.
            varA = Math.Sqrt(varA * varB);

            return (double)(sum / varA);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="ptsArray"></param>
        /// <param name="ptsCnt"></param>
        /// <returns></returns>
        private TAC_Status sortPtsArrayByY(TAC_Point[] ptsArray, int ptsCnt)
        {

            // In-place bubble sort by ascending Y. Points are swapped only on strict >, so equal Y
            // values keep their order.
            TAC_Point TAC_Pointtemp;

            for (int i = ptsCnt; i > 0; i--)
                for (int j = 0; j < (i - 1); j++)
                    if ((ptsArray[j]).Y > ptsArray[j + 1].Y)
                    {
                        TAC_Pointtemp = ptsArray[j];
                        ptsArray[j] = ptsArray[j + 1];
                        ptsArray[j + 1] = TAC_Pointtemp;
                    }
            // The status is always NO_TAC_ERROR.
            return TAC_Status.NO_TAC_ERROR;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="A"></param>
        /// <param name="rows"></param>
        /// <param name="cols"></param>
        /// <returns></returns>
        private double mean2(double[,] A, int rows, int cols)
        {
            double sum = 0;

            // Returns 0 only when both sizes are zero; a single zero size divides 0 by 0.
            if (rows == 0 && cols == 0)
                return 0;

            for (int i = 0; i < rows; i++)
            {
                for (int j = 0; j < cols; j++)
                {
                    sum = sum + (double)(A[i, j]);
                }
            }

            double mean = 0;
            mean = (double)(sum / (rows * cols));

            return mean;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="temp"></param>
        /// <param name="numPts"></param>
        /// <param name="fw"></param>
        /// <param name="maxPairDist"></param>
        /// <returns></returns>
        private bool verifyVertLine(TAC_Point[] temp, int numPts, int fw, int maxPairDist)
        {
            // Needs at least two points, because temp[1] is read.
            bool valid = true;
            double distAv = 0;
            int distMax;
            int distMin;

            // The Y difference is integer-divided before the result becomes a double. Example:
            // first Y 100 and last Y 163 with numPts 4 give 63/3 = 21.
            distAv = (temp[numPts - 1].Y - temp[0].Y) / (numPts - 1);

            // Rejects the run when its first point's Y is at most distAv + 2.
            if ((distAv + 2) > temp[0].Y) valid = false;
            // The average spacing must lie between fw and maxPairDist, both inclusive.
            if (distAv > maxPairDist) valid = false;
            if (distAv < fw) valid = false;

            distMin = temp[1].Y - temp[0].Y;
            distMax = distMin;
            for (int i = 2; i < numPts; i++)
            {
                int pWidth = temp[i].Y - temp[i - 1].Y;
                if (distMin > pWidth)
                    distMin = pWidth;

                if (distMax < pWidth)
                    distMax = pWidth;
            }

            // Every gap must stay within a quarter of the average. With distAv 20, gaps must lie
            // in [15, 25].
            if ((distMax - distAv) > distAv / 4) valid = false;
            if ((distAv - distMin) > distAv / 4) valid = false;

            return valid;
        }

        /// <summary>
        /// Uses whichever close and far lines the latest Bitmap calls stored, without checking the
        /// pass flags. Returns the single calibration error, or else the full validation list.
        /// </summary>
        public List<TAC_Status> GetFOE(double camHeight)
        {
            List<TAC_Status> res = new List<TAC_Status>();
            TAC_Status calib_res = getCalibrationfrom2Lines(_tac_line_close, _tac_line_far, _tac_input, _tac_output);
            if (calib_res == TAC_Status.NO_TAC_ERROR)
            {
                res = validateTACValues(camHeight);
            }
            else
            {
                res.Add(calib_res);
            }
            return res;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="lineClose"></param>
        /// <param name="lineFar"></param>
        /// <param name="input"></param>
        /// <param name="output"></param>
        /// <returns></returns>
        private TAC_Status getCalibrationfrom2Lines(TAC_Line lineClose, TAC_Line lineFar, TAC_Input input, TAC_Output output)
        {

            TAC_Status res = TAC_Status.NO_TAC_ERROR;
            try
            {
                // Length and valid flags follow the close line; the far line is read at the same
                // indices.
                int length = lineClose.length;
                int[] valid = new int[length];

                for (int i = 0; i < length; i++)
                    valid[i] = 0;

                // An index is valid when both lines have the same non-zero sign there. Because of
                // the offset placement in alignLineWithTarget, equal indices mean the same target
                // position.
                for (int i = 0; i < length; i++)
                    if ((lineClose.Pts[i].sign * lineFar.Pts[i].sign) > 0) valid[i] = 1;

                // topValid is the first valid index; bottomValid is the first invalid index after
                // it, used as an exclusive end. Example: flags 0,0,1,1,1,1,0 give 2 and 6. With no
                // valid index, both equal length.
                int topValid = length;

                int F = 0;
                for (int i = 0; i < length && F != 1; i++)
                {
                    if (valid[i] == 1)
                    {
                        topValid = i;
                        F = 1;
                    }
                }

                int bottomValid = length;
                F = 0;
                for (int i = topValid; i < length && F != 1; i++)
                {
                    if (valid[i] == 0)
                    {
                        bottomValid = i;
                        F = 1;
                    }
                }

                res = findFOEfrom2Lines(lineFar, lineClose, topValid, (bottomValid), output);

                // A valid run ending past the middle of the line picks the car formula with
                // targetBottomCM; otherwise the truck formula with the inverted bottom is used.
                if (bottomValid > length / 2)
                    output.CalculatedCameraHeight = getCameraHeight(lineFar,
           input.squareSizeCM, input.targetBottomCM, output.FOE_Y, bottomValid, topValid, TARGET.CAR_TARGET);
                else
                    output.CalculatedCameraHeight = getCameraHeight(lineFar,
           input.squareSizeCM, input.invertedTargetBottomCM, output.FOE_Y, bottomValid,
           topValid, TARGET.TRUCK_TARGET);


                // Half the difference of the two windshield distances, times 100 and rounded.
                // Example: 0.62 and 0.58 give 100*0.04/2 = 2, and floor(2.5) = 2.
                var camLatOffset = (int)Math.Floor((100 * (input.Camera2LeftWindshield -
                                                    input.Camera2RightWindshield) / 2) + 0.5);
                // FOE_X is truncated to an integer before the offset is added, and the result is
                // floored, so FOE_X always holds whole numbers.
                output.FOE_X = adjustFOElateralOffset(lineClose, topValid, bottomValid, input.squareSizeCM, (int)output.FOE_X, camLatOffset);

                double closeLineRoll, farLineRoll;
                closeLineRoll = getCameraRollFromLine(lineClose);
                farLineRoll = getCameraRollFromLine(lineFar);
                // Only the close line's slope is reported as Roll; the far line's slope is used
                // just for the consistency check.
                output.Roll = closeLineRoll;

                // The roll error replaces the status, but the values already written to the output
                // stay.
                if (Math.Abs(closeLineRoll - farLineRoll) > MaxFarCloseRollDiff)
                    res = TAC_Status.FAR_CLOSE_ROLL_TAC_ERROR;
            }
            catch (Exception)
            {
                // Any exception in the steps above, such as a line whose Pts is null, is reported
                // as incompatible lines.
                res = TAC_Status.INCOMPATIBLE_CLOSE_FAR_TAC_ERROR;
            }
            return res;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="lineFar"></param>
        /// <param name="lineClose"></param>
        /// <param name="topValid"></param>
        /// <param name="bottomValid"></param>
        /// <param name="output"></param>
        /// <returns></returns>
        private TAC_Status findFOEfrom2Lines(TAC_Line lineFar, TAC_Line lineClose, int topValid, int bottomValid, TAC_Output output)
        {
            TAC_Status res = TAC_Status.NO_TAC_ERROR;
            // np is the number of valid indices.
            int np = bottomValid - topValid;
            int hood = 0;

            // In the valid range each sign product is 1, so the sum equals np only when every pair
            // matches.
            for (int i = 0; i < np; i++)
                hood += lineFar.Pts[i + topValid].sign * lineClose.Pts[i + topValid].sign;
            if (hood < np) return TAC_Status.LINE_MISMATCH_TAC_ERROR;

            // Far-line Y, close-line X and close-line Y over the valid range.
            double[] yf = new double[np];
            double[] xc = new double[np];
            double[] yc = new double[np];

            for (int i = 0; i < np; i++)
            {
                yf[i] = lineFar.Pts[i + topValid].Y;
                xc[i] = lineClose.Pts[i + topValid].X;
                yc[i] = lineClose.Pts[i + topValid].Y;
            }

            double meanX1 = 0.0;
            double meanX2 = 0.0;
            double meanY1 = 0.0;
            double meanY2 = 0.0;

            for (int i = 0; i < np; i++)
            {
                meanX1 += yf[i];
                meanX2 += yf[i] * yf[i];
            }
            // meanX2 becomes the sample standard deviation of the far Y values and meanX1 their
            // mean; yf is then standardised. The X names refer to the far line.
            meanX2 = Math.Sqrt((meanX2 - ((meanX1 * meanX1) / np)) / (np - 1));
            meanX1 = meanX1 / np;
            for (int i = 0; i < np; i++)
                yf[i] = (yf[i] - meanX1) / meanX2;

            for (int i = 0; i < np; i++)
            {
                meanY1 += yc[i];
                meanY2 += (yc[i] * yc[i]);
            }
            // The same for the close Y values: meanY1 is the mean and meanY2 the standard
            // deviation.
            meanY2 = Math.Sqrt((meanY2 - ((meanY1 * meanY1) / np)) / (np - 1));
            meanY1 = meanY1 / np;

            // Far spread larger than close means SWITCH; close spread under 1.3 times far means
            // SAME. Example: far 10 and close 12 gives 13 > 12, so SAME. The computation continues
            // in both cases.
            if (meanX2 > meanY2) res = TAC_Status.SWITCH_CLOSE_FAR_TAC_ERROR;
            else if (meanX2 * 1.3 > meanY2) res = TAC_Status.SAME_CLOSE_FAR_TAC_ERROR;
            for (int i = 0; i < np; i++)
                yc[i] = (yc[i] - meanY1) / meanY2;

            // Normal-equation matrix for the least-squares fit yc ≈ k*yf + h on the standardised
            // data.
            double[,] Bmat = new double[2, 2];
            Bmat[0, 0] = 0.0; Bmat[1, 0] = 0.0;
            Bmat[0, 1] = 0.0; Bmat[1, 1] = 0.0;

            for (int i = 0; i < np; i++)
            {
                Bmat[0, 0] += (yf[i] * yf[i]);
                Bmat[0, 1] += (yf[i]);
                Bmat[1, 0] += yf[i];
                Bmat[1, 1] += 1.0;
            }

            double dom;
            double[,] AT = new double[2, 2];

            // Inverse of the 2x2 matrix through its determinant.
            dom = (Bmat[0, 0] * Bmat[1, 1]) - (Bmat[1, 0] * Bmat[0, 1]);
            AT[0, 0] = Bmat[1, 1] / dom;
            AT[1, 1] = Bmat[0, 0] / dom;
            AT[1, 0] = -Bmat[1, 0] / dom;
            AT[0, 1] = -Bmat[0, 1] / dom;

            double[] hmat = new double[2];
            for (int i = 0; i < np; i++)
            {
                hmat[0] += (yf[i] * yc[i]);
                hmat[1] += yc[i];
            }

            double[] DmatT = new double[2];
            // Solves for the slope k and the intercept h.
            DmatT[0] = ((AT[0, 0] * hmat[0]) + (AT[0, 1] * hmat[1]));
            DmatT[1] = ((AT[1, 0] * hmat[0]) + (AT[1, 1] * hmat[1]));

            double k = DmatT[0];
            double h = DmatT[1];

            // Converts the fit back to pixels: slope = k*σc/σf and b = μc - slope*μf + σc*h.
            double foe_y = (k * meanY2 / meanX2);
            double b = meanY1 - ((k * meanX1 * meanY2) / meanX2) + (meanY2 * h);
            // FOE_Y is the row where the close and far Y agree: y = slope*y + b. Example: slope 2
            // and b = -240 give -240/(1-2) = 240.
            output.FOE_Y = (b / (1 - foe_y));
            output.FOE_X = 0.0;
            // FOE_X starts as the mean close-line X over the valid range; the caller then adjusts
            // it.
            for (int i = 0; i < np; i++)
                output.FOE_X += xc[i];
            output.FOE_X = output.FOE_X / np;

            return res;
        }
        /// <summary>
        /// Shifts the FOE column by the camera's lateral offset, converted from cm to pixels with
        /// the line's average pixel gap per square. Example: a 20-pixel gap, squareSizeCM 10 and an
        /// offset of 2 add 20*2/10 = 4 pixels before flooring.
        /// </summary>
        private int adjustFOElateralOffset(TAC_Line L, int topValid, int bottomValid, int squareSizeCM, int foeX, int camLatOffset)
        {
            int bottom = bottomValid - 1;
            int np = bottom - topValid;
            double pixBias = 0.0;

            pixBias = L.Pts[bottom].Y - L.Pts[topValid].Y;
            pixBias /= np;

            double f_foe_x = foeX + ((pixBias * camLatOffset) / squareSizeCM);

            return (int)(Math.Floor(f_foe_x));
        }
        /// <summary>
        /// Gives the dx/dy slope between the first and the last point with X &gt; 0. Example:
        /// (300,100) and (306,400) give 6/300 = 0.02.
        /// </summary>
        private double getCameraRollFromLine(TAC_Line line)
        {
            double X1 = 0;
            double X2 = 0;
            double Y1 = 0;
            double Y2 = 0;
            int Z = 0;
            double roll;

            for (int i = 0; i < line.length; i++)
                if (line.Pts[i].X > 0)
                {
                    if (Z == 0)
                    {
                        X1 = line.Pts[i].X;
                        Y1 = line.Pts[i].Y;
                    }
                    else
                    {
                        X2 = line.Pts[i].X;
                        Y2 = line.Pts[i].Y;
                    }
                    Z = 1;
                }


            roll = (X2 - X1) / (Y2 - Y1);
            return roll;
        }
        /// <summary>
        /// Height from the far line: bottomCM, plus the target squares below the last valid point,
        /// plus the pixel distance from that point to FOE_Y converted to squares with pW. The
        /// result is floored to an integer in the units of squareSizeCM.
        /// </summary>
        private int getCameraHeight(TAC_Line L, int squareSizeCM, int bottomCM, double foeY,
                                    int bottomValid, int topValid, TARGET carOrTruck)
        {
            double pW = 0.0;
            int bottom = bottomValid - 1;
            int np = bottom - topValid;
            pW = (double)L.Pts[bottom].Y - (double)L.Pts[topValid].Y;
            // pW is the average pixel height of one square between topValid and the last valid
            // point.
            pW /= np;

            int botY = L.Pts[bottom].Y;

            double camH;

            if (carOrTruck == TARGET.CAR_TARGET)
            {
                // Example: bottomCM 20, squareSizeCM 10, bottomValid 10, botY 300, foeY 240 and pW
                // 20 give 20 + 24*10 + 60/20*10 = 290.
                camH = bottomCM + (TAC_TARGET_LENGTH * 2 - bottomValid) * squareSizeCM + ((botY - foeY) / pW * squareSizeCM);
            }
            else
            {
                // The truck formula counts from TAC_TARGET_LENGTH + 1 and takes one square's
                // height (pW) off the pixel distance.
                camH = bottomCM + (TAC_TARGET_LENGTH - bottomValid + 1) * squareSizeCM + ((botY - foeY - pW) / pW * squareSizeCM);
            }

            return (int)(Math.Floor(camH));
        }
        #region wrapper functions
        /// <summary>
        /// Each wrapper creates the shared TAC_Input when it is missing and forwards to it; the
        /// next image call and GetFOE read these values.
        /// </summary>
        public double CarWheelBase
        {
            get { if (_tac_input == null) { _tac_input = new TAC_Input(); }; return _tac_input.CarWheelBase; }
            set { if (_tac_input == null) { _tac_input = new TAC_Input(); }; _tac_input.CarWheelBase = value; }
        }

        /// <summary>
        /// Both windshield distances feed the lateral FOE_X shift computed in
        /// getCalibrationfrom2Lines.
        /// </summary>
        public double Camera2LeftWindshield
        {
            get { if (_tac_input == null) { _tac_input = new TAC_Input(); }; return _tac_input.Camera2LeftWindshield; }
            set { if (_tac_input == null) { _tac_input = new TAC_Input(); }; _tac_input.Camera2LeftWindshield = value; }
        }

        public double Camera2RightWindshield
        {
            get { if (_tac_input == null) { _tac_input = new TAC_Input(); }; return _tac_input.Camera2RightWindshield; }
            set { if (_tac_input == null) { _tac_input = new TAC_Input(); }; _tac_input.Camera2RightWindshield = value; }
        }

        public double CameraHeight
        {
            get { if (_tac_input == null) { _tac_input = new TAC_Input(); }; return _tac_input.CameraHeight; }
            set { if (_tac_input == null) { _tac_input = new TAC_Input(); }; _tac_input.CameraHeight = value; }
        }

        /// <summary>
        /// Candidate saddle points must have a row index below this value.
        /// </summary>
        public int CarHood
        {
            get { if (_tac_input == null) { _tac_input = new TAC_Input(); }; return _tac_input.CarHood; }
            set { if (_tac_input == null) { _tac_input = new TAC_Input(); }; _tac_input.CarHood = value; }
        }

        /// <summary>
        /// ImageHeight and ImageWidth are overwritten by each Bitmap call, and validateTACValues
        /// uses them for the image centre.
        /// </summary>
        public int ImageHeight
        {
            get { if (_tac_input == null) { _tac_input = new TAC_Input(); }; return _tac_input.ImageHeight; }
            set { if (_tac_input == null) { _tac_input = new TAC_Input(); }; _tac_input.ImageHeight = value; }
        }

        public int ImageWidth
        {
            get { if (_tac_input == null) { _tac_input = new TAC_Input(); }; return _tac_input.ImageWidth; }
            set { if (_tac_input == null) { _tac_input = new TAC_Input(); }; _tac_input.ImageWidth = value; }
        }

        public double RollMaxAllowed
        {
            get { if (_tac_input == null) { _tac_input = new TAC_Input(); }; return _tac_input.RollMaxAllowed; }
            set { if (_tac_input == null) { _tac_input = new TAC_Input(); }; _tac_input.RollMaxAllowed = value; }
        }

        /// <summary>
        /// Used in getCameraHeight and in the lateral FOE_X shift.
        /// </summary>
        public int squareSizeCM
        {
            get { if (_tac_input == null) { _tac_input = new TAC_Input(); }; return _tac_input.squareSizeCM; }
            set { if (_tac_input == null) { _tac_input = new TAC_Input(); }; _tac_input.squareSizeCM = value; }
        }

        /// <summary>
        /// Bottom value for the car height formula; the inverted value below serves the truck
        /// formula.
        /// </summary>
        public int targetBottomCM
        {
            get { if (_tac_input == null) { _tac_input = new TAC_Input(); }; return _tac_input.targetBottomCM; }
            set { if (_tac_input == null) { _tac_input = new TAC_Input(); }; _tac_input.targetBottomCM = value; }
        }

        public int invertedTargetBottomCM
        {
            get { if (_tac_input == null) { _tac_input = new TAC_Input(); }; return _tac_input.invertedTargetBottomCM; }
            set { if (_tac_input == null) { _tac_input = new TAC_Input(); }; _tac_input.invertedTargetBottomCM = value; }
        }

        /// <summary>
        /// A whole number from getCameraHeight; validateTACValues divides it by 100 before
        /// comparing.
        /// </summary>
        public double CalculatedCameraHeight
        { get { return _tac_output.CalculatedCameraHeight; } }

        public double FOE_X
        { get { return _tac_output.FOE_X; } }

        public double FOE_Y
        { get { return _tac_output.FOE_Y; } }

        public double Roll
        { get { return _tac_output.Roll; } }

        /// <summary>
        /// True only when the latest close and the latest far calls since the last reset both
        /// returned NO_TAC_ERROR.
        /// </summary>
        public bool CloseFarPassed
        { get { return _close_passed && _far_passed; } }

        /// <summary>
        /// Returns the stored object itself, so a held reference also sees later calls for the same
        /// target.
        /// </summary>
        public TAC_Line CloseTacLine
        { get { return _tac_line_close; } }

        public TAC_Line FarTacLine
        { get { return _tac_line_far; } }
        #endregion wrapper functions
    }
}
