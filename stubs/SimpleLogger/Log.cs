// Stand-in for the SimpleLogger package (not served by the registry): only Log.ToFile(string), the one
// member the project calls, appending the line with its time to Log.log beside the program.
using System;
using System.IO;

namespace SimpleLogger
{
    public static class Log
    {
        private static readonly object _lock = new object();

        public static void ToFile(string message)
        {
            lock (_lock)
            {
                File.AppendAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Log.log"),
                    DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + " " + message + Environment.NewLine);
            }
        }
    }
}
