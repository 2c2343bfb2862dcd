/*
 * Same fields and checks as BaseUserInfoModel, and it declares no members.
 */
namespace SOLSANEX.SharedModels
{
    public class UserInfoUpdateModel : BaseUserInfoModel
    {
    }
}
