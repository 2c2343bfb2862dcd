/*
 * Checks three parts of AlvoMex: the header text a ContentType_e member maps to, the settings
 * IC_MEConfigs reads from MEConfigs.json, and the arguments ToolCommunication passes to its
 * ActionEvent handlers. The settings test relies on MEConfigsFile.Write having put that file in
 * place first. A module initializer runs Write as the assembly loads, so the expected values
 * mirror its JSON text. ModuleInitializerAttribute is declared here so the compiler finds the
 * attribute under its well-known name.
 */
using System;
using System.IO;
using AlvoMex;
using Xunit;

namespace ClientApps.Tests
{
    public class AlvoMexTests
    {
        [Fact]
        public void StringEnumGivesTheHeaderTextOfTheMember()
        {
            Assert.Equal("application/json", StringEnum.GetStringValue(ContentType_e.ApplicationJson));
            Assert.Equal("application/x-www-form-urlencoded", StringEnum.GetStringValue(ContentType_e.ApplicationXWwwFormUrlencoded));
            Assert.Equal("", StringEnum.GetStringValue(ContentType_e.Text));
        }

        [Fact]
        public void MEConfigsAreReadFromTheirJsonFile()
        {
            // Instance reads the file that MEConfigsFile wrote: two servers, the first named Local
            // and the second with Environment AWS, which must come back as Environments_e.AWS.
            var configs = IC_MEConfigs.Instance;

            Assert.Equal(2, configs.Servers.Count);
            Assert.Equal("Local", configs.Servers[0].Name);
            Assert.Equal(Environments_e.AWS, configs.Servers[1].Environment);
            Assert.Contains("internet.test", configs.Apns);
            Assert.True(configs.KeepReport);
            // The JSON's 0.05 parses to the same double as the literal, so exact equality is
            // expected to hold.
            Assert.Equal(0.05, configs.AllowedPercentFromCenter);
        }

        [Fact]
        public void ToolCommunicationRaisesTheActionWithItsArguments()
        {
            var communication = new ToolCommunication();
            string sender = null;
            ToolCommunication.Action? action = null;
            string[] args = null;
            // The handler keeps the sender, action and argument array it is given, so the asserts
            // can check each one.
            communication.ActionEvent += (s, a, p) => { sender = s; action = a; args = p; };

            // The two strings after the action travel as its params array.
            communication.DoAction("VehicleDBTool", ToolCommunication.Action.SelectVehicle, "x", "y");

            Assert.Equal("VehicleDBTool", sender);
            Assert.Equal(ToolCommunication.Action.SelectVehicle, action);
            Assert.Equal(new[] { "x", "y" }, args);
        }
    }

    /// <summary>
    /// Lays down the MEConfigs.json that IC_MEConfigs reads once per process, when the test assembly
    /// is loaded, before any test can reach IC_MEConfigs.Instance.
    /// </summary>
    public static class MEConfigsFile
    {
        [System.Runtime.CompilerServices.ModuleInitializer]
        public static void Write()
        {
            // IC_MEConfigs has to read from this same folder under the common application data
            // folder for the settings test to see the file.
            var folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Pelritec", "InstallationCenter");
            // CreateDirectory succeeds when the folder already exists, and WriteAllText overwrites
            // an earlier file, so each run starts from the same JSON.
            Directory.CreateDirectory(folder);
            // Only the second server sets Environment; Apns, KeepReport and
            // AllowedPercentFromCenter carry the values the settings test asserts.
            File.WriteAllText(Path.Combine(folder, "MEConfigs.json"),
                "{\"Servers\":[{\"Name\":\"Local\",\"URL\":\"http://127.0.0.1:1\",\"BO\":\"http://127.0.0.1:1\"},{\"Name\":\"Cloud\",\"URL\":\"u\",\"BO\":\"b\",\"Environment\":\"AWS\"}],\"Apns\":[\"internet.test\"],\"KeepReport\":true,\"AllowedPercentFromCenter\":0.05}");
        }
    }
}

namespace System.Runtime.CompilerServices
{
    /// <summary>
    /// The attribute the compiler looks for to run a module initializer (net48 has none of its own).
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, Inherited = false)]
    internal sealed class ModuleInitializerAttribute : Attribute
    {
    }
}
