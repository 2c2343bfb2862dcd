/*
 * Stores a configuration as nested dictionaries: each section name maps to a VF_Section, and each
 * field name maps to a typed VF_Field<T>. It converts between two text forms. ToString writes
 * lines of the form 'file::section::field = value', and the lines constructor reads them back,
 * inferring int, double, bool or string for each value. ImportFormRegularFile reads
 * bracketed-section text, and ExportToRegularFile writes it back through SectionFields lists.
 * GetValue<T> gives typed reads, returning a default for missing keys and converting other types
 * with Convert.ChangeType.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;

namespace IxteVos
{
    public class VirtualFile : FFSFile
    {
        /// <summary>
        /// Each key equals the SectionName of its VF_Section. The parsers, SetValue and
        /// AddOrUpdateSection all add entries under that name.
        /// </summary>
        public Dictionary<string, VF_Section> SectionsDict { get; private set; }

        public VirtualFile(string fileName)
        {
            FileName = fileName;
            SectionsDict = new Dictionary<string, VF_Section>();
        }

        public VirtualFile(string fileName, string[] lines) : this(fileName)
        {
            foreach (string line in lines)
            {
                if (string.IsNullOrEmpty(line)) { continue; }
                // Each non-empty line must contain ' =' and a left part with at least three '::'
                // pieces, the first of which is ignored. For example, 'cfg::net::port = 80' gives
                // section 'net', field 'port' and value '80'.
                string leftpart = line.Substring(0, line.IndexOf(" ="));
                string rightpart = line.Substring(leftpart.Length + 2).Trim();

                string[] corrLeftpart = leftpart.Split(new string[] { "::" }, StringSplitOptions.None);
                if (!this.SectionsDict.ContainsKey(corrLeftpart[1]))
                {
                    this.SectionsDict.Add(corrLeftpart[1], new VF_Section(corrLeftpart[1]));
                }
                // If a field appears more than once, the first value is kept and later ones are
                // skipped.
                if (!this.SectionsDict[corrLeftpart[1]].FieldsDict.ContainsKey(corrLeftpart[2]))
                {
                    // Types are tried in this order: int, double, bool, string. A leading zero
                    // keeps text as a string unless it is exactly '0' or starts with '0.'. So '0'
                    // is int 0, '007' stays a string, '0.5' is a double and '05.5' is a string.
                    if (rightpart == "0")
                    {
                        this.SectionsDict[corrLeftpart[1]].FieldsDict.Add(corrLeftpart[2], new VF_Field<int>(corrLeftpart[2], 0));
                    }
                    else if (int.TryParse(rightpart, out int intResult) && !rightpart.Contains(".") && (rightpart.Substring(0, 1) != "0"))
                    {
                        this.SectionsDict[corrLeftpart[1]].FieldsDict.Add(corrLeftpart[2], new VF_Field<int>(corrLeftpart[2], intResult));
                    }
                    else if (Double.TryParse(rightpart, NumberStyles.Any, CultureInfo.InvariantCulture, out double doubleResult) && rightpart.Contains(".") && ((rightpart.Substring(0, 1) != "0") || (rightpart.Substring(0, 2) == "0.")))
                    {
                        this.SectionsDict[corrLeftpart[1]].FieldsDict.Add(corrLeftpart[2], new VF_Field<double>(corrLeftpart[2], doubleResult));
                    }
                    else if (bool.TryParse(rightpart, out bool boolResult))
                    {
                        this.SectionsDict[corrLeftpart[1]].FieldsDict.Add(corrLeftpart[2], new VF_Field<bool>(corrLeftpart[2], boolResult));
                    }
                    else
                    {
                        this.SectionsDict[corrLeftpart[1]].FieldsDict.Add(corrLeftpart[2], new VF_Field<string>(corrLeftpart[2], rightpart));
                    }
                }
            }
        }

        public T GetValue<T>(string section, string field, T defaultValue = default)
        {
            try
            {
                object value = this.SectionsDict[section].FieldsDict[field].GetValue();
                // A stored null also gives defaultValue.
                if (value == null) return defaultValue;

                // An exact type match is returned without conversion. Otherwise ChangeType targets
                // the underlying type of a Nullable<T>, so a stored int 80 read as int? gives 80,
                // and read as string gives "80".
                if (value is T) return (T)value;

                return (T)Convert.ChangeType(value, Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T), CultureInfo.InvariantCulture);
            }
            catch (KeyNotFoundException)
            {
                // Only a missing section or field gives defaultValue. A failed conversion, such as
                // text 'abc' read as int, throws FormatException to the caller.
                return defaultValue;
            }
            catch (Exception E)
            {
                throw E;
            }
        }

        public override string GetValue(string section, string field)
        {
            // Non-string fields come back as invariant text, so a double 0.5 reads as "0.5". A
            // missing field gives null.
            return GetValue<string>(section, field);
        }

        public void SetValue<T>(string section, string field, T value)
        {
            if (!SectionsDict.ContainsKey(section)) SectionsDict.Add(section, new VF_Section(section));
            VF_Section sct = SectionsDict[section];

            // A new field object replaces any old one, so the stored type can change, for example
            // from int to string.
            VF_Field<T> sec1 = new VF_Field<T>(field, value);
            sct.AddOrUpdateField(sec1);
        }

        public override void SetValue(string section, string field, string value)
        {
            // Text set here stays a string field even if it looks numeric, because type inference
            // runs only in the parsers.
            SetValue<string>(section, field, value);
        }

        public override bool RemoveValue(string section, string field)
        {
            if (SectionsDict.ContainsKey(section) && SectionsDict[section].FieldsDict.ContainsKey(field))
            {
                SectionsDict[section].FieldsDict.Remove(field);
                return true;
            }
            else
                return false;
        }

        public void AddOrUpdateSection(VF_Section section)
        {
            if (SectionsDict.ContainsKey(section.SectionName))
            {
                // Replaces the whole section, dropping all of its earlier fields.
                SectionsDict[section.SectionName] = section;
            }
            else
            {
                SectionsDict.Add(section.SectionName, section);
            }
        }

        public override string ToString()
        {
            string fileString = string.Empty;
            foreach (KeyValuePair<string, VF_Section> section in this.SectionsDict)
            {
                foreach (KeyValuePair<string, VF_AbstractField> field in section.Value.FieldsDict)
                {
                    // Writes one line per field in the form the lines constructor parses. For
                    // example, 'cfg::net::port = 80', or 'cfg::::k = v' for the unnamed section.
                    fileString = fileString + this.FileName + "::" + section.Value.SectionName + "::" + field.Value.FieldName + " = " + field.Value.GetStringValue() + "\n";
                }
            }
            return fileString;
        }

        public override string FileName { get; protected set; }
        /// <summary>
        /// Always 'mnt/' plus FileName, and it cannot be set.
        /// </summary>
        public override string FullFileName { get => "mnt/"+FileName; protected set => throw new NotSupportedException(); }

        #region RegularFileHelpers
        public void ImportFormRegularFile(string fileContent)
        {
            string[] fileContentLines = fileContent.Split('\n');
            string tempSectionName = "";

            // Matches a whole line in brackets with no '[' inside. A ']' inside is allowed and
            // removed along with the brackets by Replace, so '[a]b]' gives the section 'ab'.
            var sectionNameRegex = new Regex(@"^\[[^\[]*\]$");
            foreach (string line in fileContentLines)
            {
                string l = line.Split('#')[0].Trim();
                if (l == "")
                {
                    continue;
                }

                if (sectionNameRegex.IsMatch(l))
                {
                    tempSectionName = l.Replace("[", "").Replace("]", "");
                    if (!this.SectionsDict.ContainsKey(tempSectionName))
                    {
                        this.SectionsDict.Add(tempSectionName, new VF_Section(tempSectionName));
                    }
                }
                else
                {
                    // Fields that come before any header go to the unnamed section "", created on
                    // first use. A named section already exists here because its header added it.
                    if (string.IsNullOrEmpty(tempSectionName) && !this.SectionsDict.ContainsKey(tempSectionName))
                    {
                        this.SectionsDict.Add(tempSectionName, new VF_Section(tempSectionName));
                    }
                    string key = string.Empty;
                    string value = string.Empty;
                    // Uses the same rule as RegularFile.GetKeyValue: the earlier of ':' and '='
                    // wins. A line with neither gives key "" and value "".
                    int iPointer = l.IndexOf(':');
                    int iEqual = l.IndexOf('=');
                    iPointer = iPointer == -1 ? int.MaxValue : iPointer;
                    iEqual = iEqual == -1 ? int.MaxValue : iEqual;
                    if (iPointer < iEqual)
                    {
                        key = l.Split(':')[0].Trim();
                        value = l.Substring(iPointer + 1).Trim();
                    }
                    if (iPointer > iEqual)
                    {
                        key = l.Split('=')[0].Trim();
                        value = l.Substring(iEqual + 1).Trim();
                    }

                    // If a key appears more than once in a section, the first value is kept.
                    if (!this.SectionsDict[tempSectionName].FieldsDict.ContainsKey(key))
                    {
                        // Any value starting with '0' stays a string here, including '0' and
                        // '0.5'. So '80' is an int, '1.5' is a double and 'true' is a bool.
                        if (int.TryParse(value, out int intResult) && (value.Substring(0, 1) != "0"))
                        {
                            this.SectionsDict[tempSectionName].FieldsDict.Add(key, new VF_Field<int>(key, intResult));
                        }
                        else if (double.TryParse(value, out double doubleResult) && (value.Substring(0, 1) != "0"))
                        {
                            this.SectionsDict[tempSectionName].FieldsDict.Add(key, new VF_Field<double>(key, doubleResult));
                        }
                        else if (bool.TryParse(value, out bool boolResult))
                        {
                            this.SectionsDict[tempSectionName].FieldsDict.Add(key, new VF_Field<bool>(key, boolResult));
                        }
                        else
                        {
                            this.SectionsDict[tempSectionName].FieldsDict.Add(key, new VF_Field<string>(key, value));
                        }
                    }
                }
            }
        }

        public string GetListAsRegularContent(List<SectionFields> list, string _seperator)
        {
            string newContent = "";
            // The unnamed section has no header, so it is written first, where its fields are read
            // back into it.
            foreach (var section in list.OrderBy(x => x.Section != ""))
            {
                newContent += (section.Section != "") ? ((newContent != "") ? "\n" : "") + "[" + section.Section + "]\n" : "";
                foreach (var field in section.Fields)
                {
                    // The separator is written exactly as passed, so the caller supplies the
                    // spacing. For example, ' = ' gives 'port = 80'.
                    newContent += field.Key + _seperator + field.Value + "\n";
                }
            }
            return newContent;
        }

        public string ExportToRegularFile(string _seperator)
        {
            List<SectionFields> sectionFieldsList = new List<SectionFields>();

            foreach (KeyValuePair<string, VF_Section> secItem in this.SectionsDict)
            {
                SectionFields lineContent = new SectionFields();
                lineContent.Section = secItem.Value.SectionName;
                foreach (KeyValuePair<string, VF_AbstractField> fieldItem in secItem.Value.FieldsDict)
                {
                    // Values are carried as their GetStringValue text.
                    lineContent.Fields.Add(fieldItem.Value.FieldName, fieldItem.Value.GetStringValue());
                }
                sectionFieldsList.Add(lineContent);
            }

            string retVal = GetListAsRegularContent(sectionFieldsList, _seperator);
            return retVal;
        }
        #endregion

        public override bool CompareTo(FFSFile file)
        {
            // The file must be a VirtualFile. Any other FFSFile makes the cast throw
            // InvalidCastException.
            return CompareTo((VirtualFile)file);
        }
        /// <summary>
        /// Compares this instance to another VirtualFile.
        /// </summary>
        /// <returns> Returns true if the files are equal.</returns>
        public bool CompareTo(VirtualFile vfB)
        {
            // Only this instance's fields are checked, and each must exist in vfB with the same
            // text. A missing section or field in vfB throws KeyNotFoundException, which counts as
            // unequal. Extra fields in vfB are not examined.
            bool isEqual = true;
            foreach (KeyValuePair<string, VF_Section> secABCD in this.SectionsDict)
            {
                foreach (KeyValuePair<string, VF_AbstractField> fieldABCD in secABCD.Value.FieldsDict)
                {
                    try
                    {
                        if (fieldABCD.Value.GetStringValue() != vfB.SectionsDict[secABCD.Key].FieldsDict[fieldABCD.Key].GetStringValue())
                        {
                            isEqual = false;
                            break;
                        }
                    }
                    catch (Exception)
                    {
                        isEqual = false;
                        break;
                    }
                }
                // Stops at the first mismatch.
                if (!isEqual) { break; }
            }
            return isEqual;
        }
    }

    public class VF_Section
    {
        public VF_Section(string sectionName)
        {
            SectionName = sectionName;
            FieldsDict = new Dictionary<string, VF_AbstractField>();
        }

        /// <summary>
        /// A field with the same name is replaced, whatever its type.
        /// </summary>
        public void AddOrUpdateField(VF_AbstractField field)
        {
            if (FieldsDict.ContainsKey(field.FieldName))
            {
                this.FieldsDict[field.FieldName] = field;
            }
            else
            {
                FieldsDict.Add(field.FieldName, field);
            }
        }

        public string SectionName { get; private set; }
        public Dictionary<string, VF_AbstractField> FieldsDict { get; private set; }
    }

    /// <summary>
    /// This untyped base lets one FieldsDict hold fields of different value types.
    /// </summary>
    public abstract class VF_AbstractField
    {
        public abstract Type FieldType { get; }
        public abstract string FieldName { get; protected set; }
        public abstract object GetValue();
        public abstract string GetStringValue();
    }

    public partial class VF_Field<T> : VF_AbstractField
    {
        public VF_Field(string fieldName, T value)
        {
            this.FieldName = fieldName;
            this.Value = value;
        }

        public override string FieldName { get; protected set; }
        public T Value { get; private set; }

        public override Type FieldType
        {
            get
            {
                // Reports T, for example int for a VF_Field<int>.
                return typeof(T);
            }
        }

        public override object GetValue()
        {
            // A value-type T is returned boxed, which GetValue<T> then unboxes or converts.
            return Value;
        }
    }
}
