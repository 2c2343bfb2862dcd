/*
 * Carries the outcome of an operation as a success flag plus a message text.
 */
namespace SOLSANEX.SharedModels
{
    public class BaseActionResultModel
    {
        public bool IsSucceeded { get; set; }
        public string Message { get; set; }
    }
}
