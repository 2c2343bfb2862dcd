/*
 * Holds one rule from AdapterProperties.json: a keyword, a display name and a wanted value.
 */
namespace InstallationCenter.NetworkAdapter
{
    public class AdapterProperty
    {
        public string Name { get; set; }
        public string Desc { get; set; }
        public string Value { get; set; }
    }
}
