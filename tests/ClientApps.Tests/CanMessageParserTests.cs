/*
 * Checks two things: CanMessageParser decoding an 8-byte frame with a DBC given as text plus a
 * JSON mapping of aliases, and CAN_Message.GetCanMessagesStructs cutting a raw byte buffer into
 * fixed-size records. The decode theory feeds the same frame under three ids. It expects the Body
 * message's signals only for the ids that the DBC or the mapping ties to Body. The raw test builds
 * its buffer field by field with BitConverter, so the expected record layout follows from how the
 * buffer is built.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CanMessageParserLib;
using Xunit;

namespace ClientApps.Tests
{
    public class CanMessageParserTests
    {
        /// <summary>
        /// Body's signals cover different layouts: Speed fills byte 0 with factor 0.5 and offset
        /// -40, Door spans two bytes from bit 12, Temp takes the low four bits of byte 3, and Pitch
        /// is a signed big-endian 16-bit value. The CM_ line at the end is a comment statement, not
        /// a signal.
        /// </summary>
        private const string Dbc =
            "VERSION \"\"\r\n\r\nBU_: ECU\r\n\r\n" +
            "BO_ 2566914049 Engine: 8 ECU\r\n SG_ Load : 0|8@1+ (1,0) [0|255] \"%\" Vector__XXX\r\n\r\n" +
            "BO_ 256 Body: 8 ECU\r\n" +
            " SG_ Speed : 0|8@1+ (0.5,-40) [0|87.5] \"km/h\" Vector__XXX\r\n" +
            " SG_ Door : 12|8@1+ (1,0) [0|255] \"\" Vector__XXX\r\n" +
            " SG_ Temp : 24|4@1+ (2,1) [1|31] \"C\" Vector__XXX\r\n" +
            " SG_ Pitch : 39|16@0- (1,0) [-32768|32767] \"\" Vector__XXX\r\n\r\n" +
            "CM_ SG_ 256 Speed \"vehicle speed\";\r\n";

        [Theory]
        [InlineData(0x100u, true)]  // the DBC's own id
        [InlineData(0x7A1u, true)]  // an alias loaded from the mapping
        [InlineData(0x7A2u, false)] // an id no DBC message has
        public void FrameIsDecodedByTheDbcMessageOfItsId(uint id, bool parsed)
        {
            var parser = new CanMessageParser(new List<string> { Dbc });
            // The mapping ties the DBC message Body, given as the hex text 100 (0x100), to the
            // aliases 0x7A0 and 0x7A1.
            parser.LoadMapping("{\"Body\":{\"dbc_id_s\":\"100\",\"aliases_ids_s\":[\"7A0\",\"7A1\"]}}");

            var result = parser.ParseCanMessage(new CAN_Message(id, new byte[] { 100, 0x34, 0x12, 0x5A, 0xFF, 0x38, 0, 0 }));

            Assert.Equal(parsed, result.Succeed);
            // MessageId echoes the id asked for, even for the alias and the unknown id.
            Assert.Equal(id, result.MessageId);
            // Traced on the frame: Speed is 100*0.5-40 = 10. Door takes the high nibble 3 of 0x34
            // and the low nibble 2 of 0x12, giving 0x23. Temp is the low nibble 0xA of 0x5A, so
            // 10*2+1 = 21. Pitch reads 0xFF then 0x38, and 0xFF38 as signed 16 bits is -200. An
            // unknown id yields an empty dictionary.
            var expected = parsed ? new Dictionary<string, double> { ["Speed"] = 10, ["Door"] = 0x23, ["Temp"] = 21, ["Pitch"] = -200 } : new Dictionary<string, double>();
            Assert.Equal(expected, result.KeyValuePairs);
        }

        [Fact]
        public void RawRecordsAreReadAsMessagesAndATrailingPartOneIsDropped()
        {
            var raw = new List<byte>();
            foreach (uint n in new uint[] { 1, 2 })
            {
                // Each record is four uint fields (Flag, Id, Timestamp and DLC) in the machine's
                // byte order, followed by eight data bytes. That makes 24 bytes, so two records
                // fill 48.
                raw.AddRange(new uint[] { n, 0x100 + n, 1000 * n, 8 }.SelectMany(v => BitConverter.GetBytes(v)));
                raw.AddRange(Enumerable.Range(0, 8).Select(b => (byte)(n * 16 + b)));
            }
            // These two stray bytes are too few for a third record and are expected to be dropped.
            raw.AddRange(new byte[] { 9, 9 });

            var messages = CAN_Message.GetCanMessagesStructs(raw.ToArray());

            Assert.Equal(2, messages.Count);
            var second = messages[1];
            Assert.Equal(new uint[] { 2, 0x102, 2000, 8 }, new[] { second.Flag, second.Id, second.Timestamp, second.DLC });
            // Data bytes are n*16+b, so record 2 holds 32 through 39.
            Assert.Equal(new byte[] { 32, 33, 34, 35, 36, 37, 38, 39 }, second.Data);
        }
    }
}
