using System.IO;
using TAPILAN;
using Xunit;

namespace ClientApps.Tests
{
    /// <summary>
    /// Tests that talk to the camera unit share one collection: the wrapper is a singleton.
    /// </summary>
    [CollectionDefinition("Unit")]
    public class UnitCollection : ICollectionFixture<UnitFixture> { }

    /// <summary>
    /// The unit served by the TAPISim2 stand-in from the folder "unit" beside the library,
    /// emptied once; the wrapper is pointed at 127.0.0.1.
    /// </summary>
    public class UnitFixture
    {
        public static readonly string Folder = Path.Combine(Path.GetDirectoryName(typeof(UnitFixture).Assembly.Location), "unit");

        public UnitFixture()
        {
            if (Directory.Exists(Folder)) Directory.Delete(Folder, true);
            TAPILAN_Wrapper.Instance.Host = "127.0.0.1";
        }

        /// <summary>Lays a file of the unit, e.g. "ffs/OTP/SN.txt" or "online/dev/car/signals.pgm".</summary>
        public static void Write(string name, string text)
        {
            string path = Path.Combine(Folder, name);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, text);
        }
    }
}
