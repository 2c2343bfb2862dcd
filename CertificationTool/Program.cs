using System;
using pa = Apps.AppTemplate;
using CertificationTool;

namespace CertificationTool
{
    public class Program
    {
		/// <summary>
		/// For Tool Frame Work. Tool Startup
		/// </summary>
		[STAThread]
        public static void Main(string[] args)
        {
			// Hands startup to the tool framework, which constructs CertificationToolWindow;
			// STAThread is required because WPF windows need a single-threaded apartment.
			pa.ToolInit<CertificationToolWindow>();
		}
    }
}
