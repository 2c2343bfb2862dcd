namespace IxteVo.PeripheralTest
{
    public enum PeripheralType_e { GPS, GSM, Gyro, GSensor, Temperature, MTFV }

    /// <summary>
    /// Outcome of a peripheral check; Test_In_Progress until enough files have arrived.
    /// </summary>
    public enum TestResult_e
    {
        Test_Unknown_Status,
        Test_In_Progress,
        Test_Success,
        Test_Failed_Timeout,
        Test_Failed_Unkown_Reason,
        Test_Failed_Gyro_ReportError,
        Test_Failed_Gyro_Out_Of_Bounderies,
        Test_failed_Missing_Log_Files
    }
}
