/*
 * Decodes CAN frames into named signal values from DBC text. LoadMapping fills an alias table from
 * JSON; ParseCanMessage then swaps an aliased id for its DBC id, searches the DBC strings in list
 * order for a message with that id, and extracts each signal's scaled value. The returned result
 * carries the id as received, not the replaced one. Aliases apply only after LoadMapping has run,
 * and the table persists across calls, with later entries overwriting earlier ones for the same
 * alias.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DbcParserLib;
using Newtonsoft.Json;

namespace CanMessageParserLib
{
    public class CanMessageParser
    {
        private List<string> dbcs_string_array;

        //key = id of original CAN_Message, value = id of final CAN_Message (the same as original DBC)
        private Dictionary<uint, uint> map = new Dictionary<uint, uint>();

        public CanMessageParser(List<string> dbcStringArray)
        {
            dbcs_string_array = dbcStringArray;
        }

        public void LoadMapping(string jsonContent)
        {
            Console.WriteLine("Load mapping from JSON and create following mapping:");

            // The JSON object's keys are not used; each value's hex strings supply a DBC id and
            // its aliases.
            Dictionary<string, DBC_ID_Mapping> data = JsonConvert.DeserializeObject<Dictionary<string, DBC_ID_Mapping>>(jsonContent);
            if (data == null)
            {
                Console.WriteLine("Failed to deserialize JSON. Ensure the JSON structure matches the expected format.");
                return;
            }

            foreach (var entry in data)
            {
                var aliases = entry.Value.aliases_ids;

                foreach (var alias in aliases)
                {
                    // An alias listed under two entries ends up pointing at the one deserialized
                    // last.
                    map[alias] = entry.Value.dbc_id;
                }
            }

            foreach (var kvp in map)
            {
                Console.WriteLine($"id: {kvp.Key} mapped to dbc_id: {kvp.Value}");
            }

            Console.WriteLine();
        }

        public ParseMessageResult ParseCanMessage(CAN_Message canMessage)
        {
            // returned CAN_Message can have altered id
            uint originalId = canMessage.Id;
            Console.WriteLine("Got CAN_Message with ID: " + canMessage.Id + "\n");
            
            canMessage = ChangeToOriginalDBC(canMessage);
            return ParseMessageByDBC(canMessage, originalId);
        }

        private ParseMessageResult ParseMessageByDBC(CAN_Message canMessage, uint originalId)
        {
            Dictionary<string, double> keyValuePairs = new Dictionary<string, double>();

            foreach (var dbc in dbcs_string_array)
            {
                try
                {
                    // Every call parses each DBC string anew; an exception is logged and the
                    // search moves on to the next DBC.
                    Dbc parsedDbc = Parser.Parse(dbc);

                    foreach (var message in parsedDbc.Messages)
                    {
                        if (message.ID == canMessage.Id)
                        {
                            Console.WriteLine("Find DBC for ID: " + canMessage.Id + "\n");

                            foreach (var signal in message.Signals)
                            {
                                double value = ExtractSignalValue(signal, canMessage.Data);
                                keyValuePairs[signal.Name] = value;
                            }
                            // Returns at the first matching message, so a later DBC that defines
                            // the same id is never consulted.
                            return new ParseMessageResult(originalId, keyValuePairs, true);
                        }
                    }
                }
                catch (Exception e)
                {
                    Console.WriteLine($"An error occurred while processing DBC {dbcs_string_array.IndexOf(dbc)}: {e.Message}");
                }
            }

            // Reached when no DBC yields a match, so Succeed is false.
            return new ParseMessageResult(originalId, keyValuePairs, false);
        }

        private CAN_Message ChangeToOriginalDBC(CAN_Message canMessage)
        {
            if (map.ContainsKey(canMessage.Id))
            {
                uint origId = map[canMessage.Id];
                Console.WriteLine("Change CAN_Message ID from: " + canMessage.Id + " to original ID: " + origId + "\n");

                // A new frame is built, so the caller's object keeps its id; the copy's DLC
                // becomes Data.Length and its Flag and Timestamp are zero.
                canMessage = new CAN_Message(origId, canMessage.Data);
            }

            return canMessage;
        }

        private double ExtractSignalValue(DbcParserLib.Model.Signal signal, byte[] data)
        {
            int startByte = signal.StartBit / 8;
            int startBit = signal.StartBit % 8;
            int bitLength = signal.Length;

            ulong rawValue = 0;
            if (signal.ByteOrder == 0)
            {
                // Motorola order: StartBit is the most significant bit; bits run downward within a
                // byte and continue at bit 7 of the next byte.
                int pos = signal.StartBit;
                for (int i = 0; i < bitLength; i++)
                {
                    // The byte index wraps modulo the payload length, so bits past the end are
                    // read from the start.
                    int byteIndex = (pos / 8) % data.Length;
                    rawValue <<= 1;
                    if ((data[byteIndex] & (1 << (pos % 8))) != 0)
                    {
                        rawValue |= 1UL;
                    }
                    // Stepping down from bit 0 of a byte jumps to bit 7 of the next: pos 8 becomes
                    // 23 (byte 2, bit 7), while pos 14 simply becomes 13.
                    pos = (pos % 8 == 0) ? pos + 15 : pos - 1;
                }
            }
            else
            {
                // For Intel order, bits are gathered upward from StartBit, bit 0 of each byte first;
                // e.g. StartBit 12, Length 8 takes bits 4-7 of byte 1 then 0-3 of byte 2.
                for (int i = 0; i < bitLength; i++)
                {
                    int byteIndex = (startByte + ((startBit + i) / 8)) % data.Length;
                    int bitIndex = (startBit + i) % 8;

                    if ((data[byteIndex] & (1 << bitIndex)) != 0)
                    {
                        rawValue |= 1UL << i;
                    }
                }
            }

            double raw = rawValue;
            // Sign extension: when the field's top bit is set, every bit above it is filled with
            // ones, e.g. a 4-bit raw value 0b1110 (14) becomes -2.
            if (signal.IsSigned == 1 && bitLength > 0 && ((rawValue >> (bitLength - 1)) & 1UL) == 1UL)
            {
                raw = bitLength < 64 ? unchecked((long)(rawValue | (~0UL << bitLength))) : unchecked((long)rawValue);
            }
            // The physical value is the raw value scaled by Factor and shifted by Offset.
            double value = raw * signal.Factor + signal.Offset;

            return value;
        }
    }

    public class DBC_ID_Mapping
    {
        /// <summary>
        /// The hex string is parsed in base 16 on every access; a malformed string throws when the
        /// getter runs.
        /// </summary>
        public uint dbc_id { get { return Convert.ToUInt32(dbc_id_s, 16); } }
        public string dbc_id_s { set; get; }
        /// <summary>
        /// Computed on each access, so every read builds a new list.
        /// </summary>
        public List<uint> aliases_ids { get { return aliases_ids_s.Select(s => Convert.ToUInt32(s, 16)).ToList(); } }
        public List<string> aliases_ids_s { set; get; }
    }

    public class ParseMessageResult
    {
        public Dictionary<string, double> KeyValuePairs;
        public bool Succeed;
        public uint MessageId;

        public ParseMessageResult(uint messageId, Dictionary<string, double> keyValuePairs, bool succeed)
        {
            KeyValuePairs = keyValuePairs;
            Succeed = succeed;
            MessageId = messageId;
        }
    }
}
