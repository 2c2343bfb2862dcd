/*
 * Holds one CAN frame (flag, id, timestamp, length code and payload) and turns a flat byte buffer
 * of fixed 24-byte records into a list of such frames. The parsing path fills all five fields from
 * the buffer through the object initializer. Frames made by either constructor leave Timestamp at
 * zero.
 */
using System;
using System.Collections.Generic;

public class CAN_Message
{
    public UInt32 Flag { get; private set; }
    public UInt32 Id { get; private set; }
    public UInt32 Timestamp { get; private set; }
    public byte[] Data { get; private set; }
    public UInt32 DLC { get; private set; }

    public CAN_Message()
    {
        Id = 0;
        Data = new byte[8];
        DLC = 8;
        Flag = 0;
    }

    public CAN_Message(UInt32 id, byte[] message)
    {
        Id = id;
        Data = message;
        // DLC follows the real array length here, so a payload that is not 8 bytes long keeps its
        // own size.
        DLC = Convert.ToUInt32(message.Length);
        Flag = 0;
    }

    public override string ToString()
    {
        return $"0x{Id:X}" + " , data = " + BitConverter.ToString(Data);
    }

    public static List<CAN_Message> GetCanMessagesStructs(byte[] rawCanMessages)
    {
        var canMessages = new List<CAN_Message>();

        // Record layout: flag at offset 0, id at 4, timestamp at 8, DLC at 12 and eight data bytes
        // at 16; a trailing partial record is dropped, e.g. 50 bytes give two frames and 2 bytes
        // ignored.
        for (int i = 0; i < rawCanMessages.Length; i += 24)
        {
            if (i + 24 > rawCanMessages.Length)
            {
                break;
            }

            UInt32 flag = BitConverter.ToUInt32(rawCanMessages, i);
            UInt32 id = BitConverter.ToUInt32(rawCanMessages, i + 4);
            UInt32 timestamp = BitConverter.ToUInt32(rawCanMessages, i + 8);
            UInt32 dlc = BitConverter.ToUInt32(rawCanMessages, i + 12);
            byte[] data = new byte[8];
            // All 8 payload bytes are copied whatever the DLC says.
            Array.Copy(rawCanMessages, i + 16, data, 0, 8);

            var canMessage = new CAN_Message
            {
                Flag = flag,
                Id = id,
                Timestamp = timestamp,
                DLC = dlc,
                Data = data
            };

            canMessages.Add(canMessage);
        }

        return canMessages;
    }
}
