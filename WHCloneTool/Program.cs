/*
 * Starts the tool by handing its window type to AppTemplate's initializer.
 */
using System;

namespace CloneTool
{
    using Apps;
    using AlvoMex;

    public class Program
    {
        [STAThread()]
        public static void Main(string[] args)
        {
            AppTemplate.ToolInit<CloneToolWindow>();
        }
    }
}
