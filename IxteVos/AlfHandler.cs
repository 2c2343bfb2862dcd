/*
 * Maps ALF names to fields of INI-like virtual files on the unit, using FileMap entries of the
 * form "file::section::field". GetValue and SetValue resolve a name through GetPathInfo, then read
 * the whole file through MT_FfsIo once and keep it in a per-instance cache, so later gets and sets
 * of the same file work on that copy. SetValue also records each name it sets, and VirtualFiles
 * uses that record to export copies holding only those fields. Unmapped names and failed reads go
 * into a static log, grouped by CurrentStage, that every instance shares.
 */
namespace IxteVos
{
	using System.Collections.Generic;
	using System.Linq;

	using TAPILAN.Structs;

/// <summary>
/// A handler of ALF parameters. This class can be used instead to take virtual files from FFS automatically.
/// </summary>
public class AlfHandler
{
    /// <summary>
    /// Static, so entries from every handler collect here until ClearLog; keys are stage names and
    /// each holds distinct messages.
    /// </summary>
    private static Dictionary<string, List<string>> _missingAlfDic = new Dictionary<string, List<string>>();

    /// <summary>
    /// Whole files, read from the unit or created empty by SetValue, found by FileName; a file is
    /// added here at most once per handler.
    /// </summary>
    private List<VirtualFile> _fullVirtualFiles = new List<VirtualFile>();

    /// <summary>
    /// Names set through SetValue, in first-set order and without duplicates; only these fields
    /// reach VirtualFiles.
    /// </summary>
    private List<string> _alfNames { get; } = new List<string>();

    public static void ClearLog() => _missingAlfDic.Clear();

    public static bool HaveLog => _missingAlfDic.Count > 0;

    public static string MissingAlfLog
    {
        get
        {
            // Each stage is a line, followed by its messages indented by a tab, then a blank line.
            var log = "";
            foreach (var dicVal in _missingAlfDic)
            {
                log += dicVal.Key + "\n";
                foreach (var item in dicVal.Value)
                {
                    log += "\t" + item + "\n";
                }

                log += "\n";
            }

            return log;
        }
    }

    public Dictionary<string, string> FileMap { get; set; } = new Dictionary<string, string>();
    public List<string> FileNames => _fullVirtualFiles.Select(x => x.FileName).ToList();

    public static string CurrentStage { get; set; } = "";

    public TAPI_result_e LastResult { get; private set; } = TAPI_result_e.TAPI_OK;

    public List<VirtualFile> VirtualFiles
    {
        get
        {
            // Builds new files so unset fields read from the unit are left out; a file with
            // several set names still appears once.
            var virtualFiles = new List<VirtualFile>();
            foreach (var fullVirtualFile in _fullVirtualFiles)
            {
                var vfCopy = new VirtualFile(fullVirtualFile.FileName);
                foreach (var alfName in _alfNames)
                {
                    GetPathInfo(alfName, out var fileName, out var sectionName, out var fieldName);
                    if (fileName == vfCopy.FileName)
                    {
                        var val = fullVirtualFile.SectionsDict[sectionName].FieldsDict[fieldName].GetValue();
                        vfCopy.SetValue(sectionName, fieldName, val);

                        if (!virtualFiles.Contains(vfCopy))
                        {
                            virtualFiles.Add(vfCopy);
                        }
                    }
                }
            }

            return virtualFiles;
        }
    }

    public AlfHandler(Dictionary<string, string> fileMap, List<string> alfContents)
    {
        this.FileMap = fileMap;
        ImportFromAlfContent(alfContents);
    }

    public AlfHandler(Dictionary<string, string> fileMap)
    {
        this.FileMap = fileMap;
    }

    public virtual void ImportFromAlfContent(List<string> alfContents)
    {
        foreach (var content in alfContents)
        {
            // Both line-break characters split, and empty entries are dropped, so CRLF and LF
            // input give the same lines.
            var lines = content.Split(new char[] { '\r', '\n' }, System.StringSplitOptions.RemoveEmptyEntries);
            foreach (var line in lines)
            {
                // Each line needs "name=value"; with "a=b=c" the value is "b", as text after a
                // second '=' is dropped.
                var alfValue = line.Split(new char[] { '=' });
                var alfName = alfValue[0]?.Trim();
                var alfVal = alfValue[1]?.Trim();

                this.SetValue(alfName, alfVal);
            }
        }
    }

    public T GetValue<T>(string alfName, T defaultValue)
    {
        // Read failures are silent here: LastResult and the log stay untouched and the given
        // default is returned.
        return this.GetValue(alfName, defaultValue, true);
    }

    public T GetValue<T>(string alfName)
    {
        return this.GetValue(alfName, default(T), false);
    }

    private T GetValue<T>(string alfName, T defaultValue, bool ignoreReadErrors)
    {
        if (!GetPathInfo(alfName, out var fileName, out var sectionName, out var fieldName))
        {
            // An unmapped name is logged under either overload.
            AddToMissingAlfLog("GET " + alfName);
            return defaultValue;
        }

        var fullVirtualFile = _fullVirtualFiles.Where(f => f.FileName == fileName).FirstOrDefault();
        if (fullVirtualFile == null)
        {
            // A failed read is not cached, so the next get or set of that file asks the unit
            // again.
            var result = MT_FfsIo.Instance.ReadVirtualFile(fileName, out fullVirtualFile);
            if (result == TAPI_result_e.TAPI_OK)
            {
                _fullVirtualFiles.Add(fullVirtualFile);
            }
            else
            {
                if (!ignoreReadErrors)
                {
                    // LastResult keeps only the latest logged failure and is never reset to
                    // TAPI_OK.
                    LastResult = result;
                    AddToMissingAlfLog(result.ToString() + " - ReadVirtualFile " + fileName + " failed");
                }

                return defaultValue;
            }
        }

        return fullVirtualFile.GetValue(sectionName, fieldName, defaultValue);
    }

    /// <summary>
    /// An unmapped name is logged and ignored. Otherwise the value goes into a cached file; a file
    /// never read is read from the unit first, so its other fields stay readable, and starts
    /// empty when the unit cannot give it.
    /// </summary>
    public virtual void SetValue<T>(string alfName, T value)
    {
        if (!GetPathInfo(alfName, out var fileName, out var sectionName, out var fieldName))
        {
            AddToMissingAlfLog("SET " + alfName + " = " + value.ToString());
            return;
        }

        var fullVirtualFile = _fullVirtualFiles.Where(f => f.FileName == fileName).FirstOrDefault();

        if (fullVirtualFile == null)
        {
            if (MT_FfsIo.Instance.ReadVirtualFile(fileName, out fullVirtualFile) != TAPI_result_e.TAPI_OK)
                fullVirtualFile = new VirtualFile(fileName);
            _fullVirtualFiles.Add(fullVirtualFile);
        }

        fullVirtualFile.SetValue(sectionName, fieldName, value);

        // Recorded only after the value is stored, so VirtualFiles can find the field in the
        // cached file.
        if (!_alfNames.Contains(alfName))
            _alfNames.Add(alfName);
    }

    public void Clear()
    {
        // Cached files stay, so GetValue still returns set values while VirtualFiles becomes
        // empty.
        _alfNames.Clear();
    }

    private void AddToMissingAlfLog(string log)
    {
        // The stage is read at call time, so set CurrentStage before the calls it should group.
        if (!_missingAlfDic.ContainsKey(CurrentStage))
            _missingAlfDic.Add(CurrentStage, new List<string>());

        if (!_missingAlfDic[CurrentStage].Contains(log))
            _missingAlfDic[CurrentStage].Add(log);
    }

    public bool GetPathInfo(string alfName, out string fileName, out string section, out string field)
    {
        fileName = section = field = null;
        if (!FileMap.ContainsKey(alfName))
            return false;

        // "a.ini::Main::Speed" gives file "a.ini", section "Main", field "Speed"; fewer than three
        // parts makes the indexing below throw.
        var path = FileMap[alfName].Split(new string[] { "::" }, System.StringSplitOptions.None);
        fileName = path[0]?.Trim();
        section = path[1]?.Trim();
        field = path[2]?.Trim();

        return true;
    }

    public string GetAlfName(string fileName, string section, string field)
    {
        // Joins without trimming, so it matches only a stored path written exactly so; with no
        // match the default pair gives a null key.
        var alfName = FileMap.Where(x => x.Value == fileName + "::" + section + "::" + field).FirstOrDefault().Key;

        return alfName;
    }
}
}
