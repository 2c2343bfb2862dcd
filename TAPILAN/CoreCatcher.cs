/*
 * Builds a path for a dump file: each get first tries to create the folder, ignoring any failure,
 * then adds a name stamped with the local time to the second.
 */
using System;

namespace TAPILAN
{
    public static class CoreCatcher
    {
        private static string _corePath = (Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + @"\CoreDump");
        public static string CorePath
        {
            get
            {
                if (!System.IO.Directory.Exists(_corePath))
                {
                    try { System.IO.Directory.CreateDirectory(_corePath); }
                    catch (Exception) { }
                }
                return _corePath + @"\EyeQState_" + DateTime.Now.ToString("yyyyMMddHHmmss") + ".dmp";
            }
            set
            {
                // Replaces only the folder; each get still appends the file name.
                _corePath = value;
            }
        }
    }
}
