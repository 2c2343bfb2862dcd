/*
 * An error code entry keyed by an int id, with a name, a description and a critical flag.
 */
namespace SOLSANEX.SharedModels
{
    public class ImsErrCodeModel
    {
        public int ImsErrCodeId { get; set; }
        public string ErrCodeName { get; set; }
        public string ErrCodeDesc { get; set; }
        public bool IsCritical { get; set; }
    }
}
