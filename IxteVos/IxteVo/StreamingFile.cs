/*
 * Wraps a received value of any type with a name and arrival time, set by the constructor and
 * changeable only here or in subclasses.
 */
using System;

namespace IxteVo
{
    public class StreamingFile<T> : IStreamingFile
    {
        public StreamingFile(string name, T data, DateTime time)
        {
            this.Name = name;
            this.Data = data;
            // The time is stored exactly as passed, with no conversion of its kind or zone.
            this.ReceivedTime = time;
        }

        public T Data { get; protected set; }
        public string Name { get; protected set; }
        public DateTime ReceivedTime { get; protected set; }
    }
}
