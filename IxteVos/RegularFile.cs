/*
 * Keeps a sectioned key-value text in _content as its only state and works on that text directly.
 * Each GetValue, SetValue and RemoveValue call parses the whole text into a list of SectionFields,
 * reads or changes that list, and for writes builds the full text again. Lines may hold
 * '[section]' headers, 'key = value' or 'key: value' fields, and '#' comments. A rewrite keeps
 * fields and sections but drops comments, blank lines and the original spacing.
 */
using System.Collections.Generic;
using System.Linq;

namespace IxteVos
{
    
    public class RegularFile : FFSFile
    {
        public RegularFile(string fileName)
        {
            FullFileName = fileName;
        }
       
        public RegularFile(string fullFileName, string fileContent)
        {
            FullFileName = fullFileName;
            _content = fileContent;
        }

        /// <summary>
        /// The raw text. SetValue and RemoveValue replace it as a whole.
        /// </summary>
        string _content;

        public override string GetValue(string section, string field)
        {
            // Reparsed on each call.
            List<SectionFields> list = GetContentAsList(_content, out char _sep);
            // GetContentAsList adds at most one entry per section name, so Single finds exactly
            // one match. A missing section or field gives null.
            if (list.Any(x => x.Section == section) && list.Single(x => x.Section == section).Fields.ContainsKey(field))
                return list.Single(x => x.Section == section).Fields[field];
            else
                return null;
        }

        public override void SetValue(string section, string field, string value)
        {
            List<SectionFields> list = GetContentAsList(_content, out char separator);
            // A new unnamed section "" goes to index 0 because it has no header, and its fields
            // must come before the first header to be read back into it. Named sections are
            // appended.
            if (!list.Any(x => x.Section == section))
                list.Insert(section == "" ? 0 : list.Count, new SectionFields { Section = section });
            list.Single(x => x.Section == section).Fields[field] = value;
            // The separator is the one parsed from the last field line. For example, text 'a: 1'
            // followed by 'b = 2' is rewritten entirely with ' = '.
            _content = GetListAsContent(list, separator);
        }

        string GetListAsContent(List<SectionFields> list, char separator)
        {
            string newContent = "";
            foreach (var section in list)
            {
                // Only named sections get a header, with a blank line before it unless it is
                // first. For example, sections "" and "net" give 'k = v\n\n[net]\n'.
                newContent += (section.Section != "") ? ((newContent != "") ? "\n" : "") + "[" + section.Section + "]\n" : "";
                foreach (var field in section.Fields)
                {
                    // Any separator other than '=' is written as ': '. That includes the ' '
                    // default left when no field line was parsed.
                    newContent += field.Key + (separator == '=' ? " = " : ": ") + field.Value + "\n";
                }
            }
            return newContent;
        }

        List<SectionFields> GetContentAsList(string content, out char separator)
        {
            separator = ' ';
            List<SectionFields> dict = new List<SectionFields>();
            string[] lines = content.Split('\n');
            string section = "";
            foreach (string line in lines)
            {
                // Everything after the first '#' is dropped, so no value can contain '#'.
                string l = line.Split('#')[0].Trim();
                if (string.IsNullOrEmpty(l))
                {//skip comment or empty line
                    continue;
                }
                else if (l.StartsWith("[") && l.EndsWith("]"))
                {//section line
                    // The text between the brackets is taken as is. For example, '[ a ]' gives the
                    // section name ' a '.
                    section = l.Substring(1, l.Length - 2);
                }
                else
                {//field line
                    // A section entry is created only when a field appears under it, so a header
                    // with no fields disappears on the next rewrite.
                    if(!dict.Any(x=>x.Section == section))
                        dict.Add(new SectionFields { Section = section});
                    GetKeyValue(l, out string _key, out string _value, out char _separator);
                    // The separator ends up as the one from the last field line read.
                    separator = _separator;
                    // If a key is repeated in a section, the first value is kept, as VirtualFile does.
                    if (!dict.Single(x => x.Section == section).Fields.ContainsKey(_key))
                        dict.Single(x => x.Section == section).Fields.Add(_key
                            , _value);
                }
            }
            return dict;
        }

        void GetKeyValue(string line, out string key, out string value, out char separator)
        {
            key = "";
            value = "";
            separator = ' ';
            int iPointer = line.IndexOf(':');
            int iEqual = line.IndexOf('=');
            iPointer = iPointer == -1 ? int.MaxValue : iPointer;
            iEqual = iEqual == -1 ? int.MaxValue : iEqual;
            if (iPointer < iEqual)
            {
                separator = ':';
                key = line.Split(':')[0].Trim();
                value = line.Substring(iPointer + 1).Trim();
            }
            // With neither character present both indexes are int.MaxValue, so neither branch runs
            // and key, value and separator stay "", "" and ' '.
            if (iPointer > iEqual)
            {
                separator = '=';
                key = line.Split('=')[0].Trim();
                value = line.Substring(iEqual + 1).Trim();
            }
        }
        public override string FileName 
        { get 
            {
                // Returns the text after the last '/'. With no '/', LastIndexOf gives -1 and the
                // whole name is returned.
                string tempFileName = FullFileName.Substring(FullFileName.LastIndexOf('/') + 1);
                return tempFileName;
            }
        // The name is derived from FullFileName, so it cannot be set.
        protected set => throw new System.NotSupportedException();
    }

        public override string FullFileName { get; protected set; }
        public override bool RemoveValue(string section, string field)
        {
            List<SectionFields> list = GetContentAsList(_content, out char separator);
            SectionFields sect = list.FirstOrDefault(x => x.Section == section);
            // Returns false for a missing section or field, leaving _content unchanged.
            if (sect == null) return false;
            else if (sect.Fields.ContainsKey(field))
            {
                sect.Fields.Remove(field);
                _content = GetListAsContent(list, separator);
                return true;
            }
            else
                return false;
        }
        public override bool CompareTo(FFSFile file)
        {
            // Compares exact text, so the same values in another order or with other spacing
            // compare unequal.
            return ToString() == file.ToString();
        }

        public override string ToString()
        {
            return _content;
        }
    }
}
