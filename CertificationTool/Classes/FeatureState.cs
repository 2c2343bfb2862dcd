/*
 * Three states for an optional feature; Unknown means no choice made yet.
 */
namespace CertificationTool.Classes
{
    public enum FeatureState { Unknown, Checked, Uncheked }
}
