/*
 * Declares a response type with no members, which other types may extend.
 */
namespace SOLSANEX.SharedModels
{
    public class BaseResponseModel
    {
    }
}
