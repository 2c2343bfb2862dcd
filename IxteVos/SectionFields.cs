/*
 * Holds one section name and its key-to-value text pairs for parsing and writing sectioned text.
 */
using System.Collections.Generic;

namespace IxteVos
{
    public class SectionFields
    {
        public string Section { get; set; }
        public override string ToString() => Section;

        public Dictionary<string, string> Fields { get; set; } = new Dictionary<string, string>();
    }
}
