// Stand-in for the game server and CDN: the binary message format the client's Message class reads
// and writes (byte 0 header, big-endian numbers, strings as ushort length + UTF-8, long strings as
// int length + UTF-8).
using System;
using System.Collections.Generic;
using System.Text;

namespace Server
{
    /// <summary>Builds one message; every number is written big-endian.</summary>
    public class Writer
    {
        public const byte Handshake = 1, SessionHeader = 2, RoomHeader = 3, ServiceHeader = 4;
        readonly List<byte> bytes = new List<byte>();

        public Writer(byte header) { bytes.Add(header); }

        public static Writer Session(string type) { return new Writer(SessionHeader).Str(type); }

        public static Writer Room(short room, string type) { return new Writer(RoomHeader).Short(room).Str(type); }

        public Writer Byte(byte v) { bytes.Add(v); return this; }

        public Writer Short(int v) { bytes.Add((byte)(v >> 8)); bytes.Add((byte)v); return this; }

        public Writer Int(int v)
        {
            bytes.Add((byte)(v >> 24)); bytes.Add((byte)(v >> 16)); bytes.Add((byte)(v >> 8)); bytes.Add((byte)v);
            return this;
        }

        public Writer UInt(uint v) { return Int((int)v); }

        public Writer Str(string s)
        {
            byte[] b = Encoding.UTF8.GetBytes(s ?? "");
            Short(b.Length);
            bytes.AddRange(b);
            return this;
        }

        public Writer LongStr(string s)
        {
            byte[] b = Encoding.UTF8.GetBytes(s ?? "");
            Int(b.Length);
            bytes.AddRange(b);
            return this;
        }

        public Writer Raw(byte[] b) { bytes.AddRange(b); return this; }

        public byte[] ToArray() { return bytes.ToArray(); }
    }

    /// <summary>Reads one message from after its header byte; a read past the end throws.</summary>
    public class Reader
    {
        readonly byte[] b;
        public int Index;

        public Reader(byte[] data, int index = 0) { b = data; Index = index; }

        public bool More { get { return Index < b.Length; } }

        byte[] Take(int n)
        {
            if (n < 0 || Index + n > b.Length) throw new IndexOutOfRangeException("message too short");
            byte[] r = new byte[n];
            Array.Copy(b, Index, r, 0, n);
            Index += n;
            return r;
        }

        public byte GetByte() { return Take(1)[0]; }

        public short GetShort() { byte[] r = Take(2); return (short)(r[0] << 8 | r[1]); }

        public int GetInt() { byte[] r = Take(4); return r[0] << 24 | r[1] << 16 | r[2] << 8 | r[3]; }

        public string GetString()
        {
            byte[] r = Take(2);
            return Encoding.UTF8.GetString(Take(r[0] << 8 | r[1]));
        }

        public string GetLongString() { return Encoding.UTF8.GetString(Take(GetInt())); }

        public byte[] Rest() { return Take(b.Length - Index); }
    }
}
