namespace SOLSANEX.SharedModels.AppSettings
{
    public enum OTP_Bank_e
    {
        BANK0 = 0,
        BANK1,
        /// <summary>
        /// FULL follows the real banks, so its value equals the bank count, here 2.
        /// </summary>
        FULL        // MUST BE AT THE END!
    };
}
