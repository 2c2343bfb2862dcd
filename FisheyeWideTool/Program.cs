/*
 * Starts the tool by passing FisheyeWideWindow to AppTemplate.ToolInit.
 */
using Apps;
using System;

namespace FisheyeWide
{
    public class Program
    {
        [STAThread]
        public static void Main(string[] args)
        {
            AppTemplate.ToolInit<FisheyeWideWindow>();
        }
    }
}
