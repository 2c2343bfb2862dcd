/*
 * A ProjectModel subtype that adds no members of its own.
 */
namespace SOLSANEX.SharedModels
{
    public class ShieldProjectModel : ProjectModel
    {
        public ShieldProjectModel()
        {
        }
    }
}
