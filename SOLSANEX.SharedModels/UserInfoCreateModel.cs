/*
 * Uses every BaseUserInfoModel field and check unchanged, adding nothing.
 */
namespace SOLSANEX.SharedModels
{
    public class UserInfoCreateModel : BaseUserInfoModel
    {
    }
}
