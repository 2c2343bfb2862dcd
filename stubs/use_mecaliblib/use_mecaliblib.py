# Stand-in for use_mecaliblib, the vendor Python module that rectifies (undistorts) a fisheye
# camera frame for the calibration (Apps CalibrationModel calls it through pythonnet).
# getRectified(image) takes the encoded image bytes and returns the rectified image's bytes;
# this stand-in returns the image unchanged.


def getRectified(image):
    return image
