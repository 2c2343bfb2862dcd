/*
 * Pairs a value with its default value, both as strings.
 */
namespace SOLSANEX.SharedModels
{
    public class FsFieldDefaultValueModel
    {
        public string Value { get; set; }
        public string DefaultValue { get; set; }
    }
}
