/*
 * Starts the tool by passing the VehicleDBView window type to Apps.AppTemplate.ToolInit; WPF
 * windows need the single-threaded apartment that STAThread provides.
 */
using Apps;
using System;
using VehicleDB.Views;
using System.Windows.Interop;
using VehicleDB.Models;
using Models;
using System.Data.SqlClient;
using vehicleDB = VehicleDB;
using SOLSANEX.SharedModels;
using Newtonsoft.Json;

namespace VehicleDB
{
    public class Program
    {
        [STAThread]
        public static void Main(string[] args)
        {
            Apps.AppTemplate.ToolInit<VehicleDBView>();
        }
    }
}
