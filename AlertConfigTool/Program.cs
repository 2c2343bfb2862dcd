/*
 * Starts the tool by passing AlertConfigWindow to AppTemplate.ToolInit on an STA thread.
 */
using System;
using Apps;
using AlvoMex;

namespace AlertConfig
{
    public class Program
    {
        [STAThread]
        public static void Main(string[] args)
        {
            AppTemplate.ToolInit<AlertConfigWindow>();
        }
    }
}
