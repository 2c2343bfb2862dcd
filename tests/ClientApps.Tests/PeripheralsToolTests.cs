using System.Collections.Generic;
using Peripherals.Stages.ViewModels;
using Xunit;

namespace ClientApps.Tests
{
    /// <summary>
    /// PeripheralsTool's dictionary helpers, with which its view model keeps the GSM values: a
    /// missing or null key reads as the default, and a null value never clears a known one.
    /// (The log parsing sits in PeripheralsViewModel, a WPF stage that does not load under Mono.)
    /// </summary>
    public class PeripheralsToolTests
    {
        [Theory]
        [InlineData("apn", "rem8.com")]
        [InlineData("provider", null)]
        [InlineData(null, null)]
        public void GetValueOrDefaultGivesTheValueOrTheDefault(string key, string expected)
        {
            var values = new Dictionary<string, string> { { "apn", "rem8.com" } };

            Assert.Equal(expected, values.GetValueOrDefault(key));
            Assert.Equal("x", ((Dictionary<string, string>)null).GetValueOrDefault("apn", "x"));
        }

        [Fact]
        public void UpdateOverwritesAddsAndKeepsOnNull()
        {
            var values = new Dictionary<string, string> { { "apn", "rem8.com" }, { "provider", "P" } };

            values.Update("apn", "other.com");
            values.Update("ip_address", "10.0.0.2");
            values.Update("provider", null);

            Assert.Equal(new Dictionary<string, string> { { "apn", "other.com" }, { "provider", "P" }, { "ip_address", "10.0.0.2" } }, values);
        }
    }
}
