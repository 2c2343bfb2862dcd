namespace IxteVo.TAC
{
    /// <summary>
    /// Which of the two calibration targets an image shows.
    /// </summary>
    public enum TargetPosition
    {
        CLOSE_TARGET,
        FAR_TARGET,
        Close = CLOSE_TARGET,
        Far = FAR_TARGET
    }

    /// <summary>
    /// Element-wise matrix operations of the TAC algorithm.
    /// </summary>
    public enum Operation { PLUS, MINUS, MULTIPLY, DIVISION, POWER }

    /// <summary>
    /// Kind of vehicle the target geometry is computed for.
    /// </summary>
    public enum TARGET { CAR_TARGET, TRUCK_TARGET }

    /// <summary>
    /// Replaces the built-in FOE_Y range check; returns true when FOE_Y is acceptable.
    /// </summary>
    public delegate bool ValidateFOEYCallback();
}
