/*
 * Checks shared-model helpers. ValidationUtils.IsPlainText and PlainTextAttribute must agree on
 * each input, and the attribute's ErrorMessage names the rule that failed. The tests also cover
 * the parsing of settings values and the splitting of serial barcodes into fields.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using SOLSANEX.Model.Validation;
using SOLSANEX.SharedModels;
using SOLSANEX.SharedModels.AppSettings;
using Xunit;

namespace ClientApps.Tests
{
    public class SharedModelsTests
    {
        /// <summary>
        /// "-3.5" passes as a plain number. Tags, a javascript: prefix, a leading = or @, and
        /// "-1+A1" are all rejected.
        /// </summary>
        [Theory]
        [InlineData("Plain name 12", true)]
        [InlineData("-3.5", true)]
        [InlineData("<b>bold</b>", false)]
        [InlineData("javascript:alert(1)", false)]
        [InlineData("=SUM(A1)", false)]
        [InlineData("@x", false)]
        [InlineData("-1+A1", false)]
        public void PlainTextFlagsTagsScriptsAndCsvFormulas(string text, bool plain)
        {
            Assert.Equal(plain, ValidationUtils.IsPlainText(text));
            Assert.Equal(plain, new PlainTextAttribute().IsValid(text));
        }

        [Fact]
        public void PlainTextAttributeNamesTheFirstRuleThatFails()
        {
            var attribute = new PlainTextAttribute();
            Assert.False(attribute.IsValid("<i>x</i>"));
            // ErrorMessage is overwritten on each failing call, so it names the rule for the
            // latest input.
            Assert.Contains("Tags", attribute.ErrorMessage);
            Assert.False(attribute.IsValid("=1+1"));
            Assert.Contains("CSV", attribute.ErrorMessage);
            // Text that starts with a line break is rejected too.
            Assert.False(attribute.IsValid(System.Environment.NewLine + "x"));
            // The list attribute lets null entries through.
            Assert.True(new PlainTextListAttribute().IsValid(new List<string> { "a", null }));
        }

        /// <summary>
        /// "0x10" is read as hex, giving 16. "12" is read as decimal. An empty string falls back to
        /// 12.
        /// </summary>
        [Theory]
        [InlineData("0x10", 16)]
        [InlineData("12", 12)]
        [InlineData("", 12)]
        public void CMTypeBytePositionReadsHexDecimalAndDefault(string raw, int position)
        {
            Assert.Equal(position, new GeneralSettings { CMTypeBytePositionRaw = raw }.CMTypeBytePosition);
        }

        [Fact]
        public void SystemValidationToolSettingsParsesHexIdsFromJson()
        {
            var settings = JsonConvert.DeserializeObject<SystemValidationToolSettings>(
                "{\"Position2Id_s\":{\"Master\":[\"640\",\"0x641\"]},\"JB_Ids_s\":[\"0x7A0\"]}");

            // IDs are read as hex even without a prefix: "640" gives 6*256+4*16 = 1600, "0x641"
            // gives 1601, and "0x7A0" gives 1952.
            Assert.Equal(new List<uint> { 1600, 1601 }, settings.Position2Id[ShieldUnitPositions.Master]);
            Assert.Equal(new List<uint> { 1952 }, settings.JB_Ids);
        }

        [Fact]
        public void SnInfoBarcodeModelSplitsTheSerialAndRejectsShortOnes()
        {
            // The 17 characters split by position: 23 | 21 | ABC | 01 | 02 | 123456. ToString
            // joins the parts back together.
            var barcode = new SnInfoBarcodeModel("2321ABC0102123456");

            Assert.Equal("23", barcode.WorkWeek);
            Assert.Equal("21", barcode.Year);
            Assert.Equal("ABC", barcode.HwType);
            Assert.Equal("01", barcode.ManufacturerId);
            Assert.Equal("02", barcode.HwVersion);
            Assert.Equal("123456", barcode.RunningNum);
            Assert.Equal("2321ABC0102123456", barcode.ToString());
            // A 7-character serial is too short to split and throws.
            Assert.ThrowsAny<System.Exception>(() => new SnInfoBarcodeModel("2321ABC"));
        }
    }
}
