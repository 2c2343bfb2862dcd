/*
 * Entry point that starts the tool through AppTemplate.ToolInit with AlertConfigWindow, on the
 * single-threaded apartment thread that WPF requires.
 */
using Apps;
using IxteVo;
using System;
using System.Windows;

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
