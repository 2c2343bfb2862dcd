/*
 * Adds nothing to InstCenterInitModel and carries the same lookup lists under its own type name.
 */
namespace SOLSANEX.SharedModels
{
    public class WizardToolInitModel : InstCenterInitModel
    {
    }
}
