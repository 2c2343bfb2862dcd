namespace SOLSANEX.SharedModels
{
    /// <summary>
    /// Certification of a user.
    /// </summary>
    public class CertificationModel
    {
    }
}
