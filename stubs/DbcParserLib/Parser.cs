// Stand-in for the DbcParserLib package (not served by the registry): Parser.Parse and Dbc, the parts that
// CanMessageParserLib calls. It reads the messages (BO_ lines) of a DBC text and their signals (SG_ lines);
// every other line is skipped.
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using DbcParserLib.Model;

namespace DbcParserLib
{
    public static class Parser
    {
        // BO_ <id> <name>: <dlc> <transmitter>
        private static readonly Regex MessageLine = new Regex(@"^BO_\s+(\d+)\s+\w+\s*:");

        // SG_ <name> [<multiplexer>] : <start bit>|<length>@<byte order><sign> (<factor>,<offset>) [<min>|<max>] "<unit>" <receivers>
        private static readonly Regex SignalLine = new Regex(@"^SG_\s+(\w+)[^:]*:\s*(\d+)\|(\d+)@([01])([+-])\s*\(([^,]+),([^)]+)\)");

        public static Dbc Parse(string dbcText)
        {
            var messages = new List<Message>();
            Message current = null;

            foreach (var rawLine in dbcText.Split('\n'))
            {
                string line = rawLine.Trim();
                Match match = MessageLine.Match(line);

                if (match.Success)
                {
                    // Bit 31 of the id only flags an extended (29-bit) frame id.
                    current = new Message { ID = uint.Parse(match.Groups[1].Value, CultureInfo.InvariantCulture) & 0x7FFFFFFF };
                    messages.Add(current);
                }
                else if (current != null && (match = SignalLine.Match(line)).Success)
                {
                    current.Signals.Add(new Signal
                    {
                        Name = match.Groups[1].Value,
                        StartBit = ushort.Parse(match.Groups[2].Value, CultureInfo.InvariantCulture),
                        Length = ushort.Parse(match.Groups[3].Value, CultureInfo.InvariantCulture),
                        ByteOrder = (byte)(match.Groups[4].Value == "1" ? 1 : 0),
                        IsSigned = (byte)(match.Groups[5].Value == "-" ? 1 : 0),
                        Factor = double.Parse(match.Groups[6].Value.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture),
                        Offset = double.Parse(match.Groups[7].Value.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture)
                    });
                }
                else if (line.Length > 0)
                {
                    // Any other statement ends the signal list of the message before it.
                    current = null;
                }
            }

            return new Dbc { Messages = messages };
        }
    }

    public class Dbc
    {
        public IEnumerable<Message> Messages { get; set; }
    }
}
