/*
 * Reads and writes a binary wire format in a byte array, with one cursor, index, shared by reads
 * and writes. Integers are big-endian, so their bytes are reversed on little-endian machines.
 * Strings are UTF-8 with a 2-byte unsigned length prefix, and long strings use a 4-byte signed
 * length prefix. Byte 0 holds a routing header, so writers fill from index 1. GetBuffer then
 * returns everything up to the cursor, and Send passes the message to NodeIOClient.
 */
using System;

public class Message
{
    public byte[] bytes;
    /// <summary>
    /// Starts at 1 to skip the header byte at position 0. Code that wants to read the header sets
    /// it to 0 first.
    /// </summary>
    public int index = 1;

    public Message(byte[] b)
    {
        bytes = b;
    }

    public Message()
    {
        bytes = new byte[64];
    }

    public Message(UInt32 size)
    {
        bytes = new byte[size];
    }

    /// <summary>
    /// Rejects reading l bytes at s when that would run past the end. Writing the test as s &gt;
    /// Length - l means s + l can never overflow. For a 10-byte array, s = 6, l = 4 passes but s =
    /// 7, l = 4 throws.
    /// </summary>
    private void CheckRange(int s, int l)
    {
        if (bytes == null || s < 0 || l < 0 || s > bytes.Length - l)
            throw new IndexOutOfRangeException("Message read out of range");
    }

    byte[] GetBytes(int s, int l)
    {
        CheckRange(s, l);
        byte[] _b = new byte[l];
        Array.Copy(bytes, s, _b, 0, l);
        return _b;
    }

    public int GetInt()
    {
        // The cursor moves before the range check, so a failed read still leaves index advanced by
        // 4. GetShort, GetUShort and GetUInt behave the same way.
        index += 4;
        byte[] _b = GetBytes(index - 4, 4);
        if (BitConverter.IsLittleEndian) Array.Reverse(_b);
        return BitConverter.ToInt32(_b, 0);
    }

    public short GetShort()
    {
        index += 2;
        byte[] _b = GetBytes(index - 2, 2);
        if (BitConverter.IsLittleEndian) Array.Reverse(_b);
        return BitConverter.ToInt16(_b, 0);
    }

    public byte GetByte()
    {
        // Here the check comes first, so a failed read leaves index unchanged.
        CheckRange(index, 1);
        index += 1;
        return bytes[index - 1];
    }

    public UInt16 GetUShort()
    {
        index = index + 2;
        byte[] _b = GetBytes(index - 2, 2);
        if (BitConverter.IsLittleEndian) Array.Reverse(_b);
        return BitConverter.ToUInt16(_b, 0);
    }

    public UInt32 GetUInt()
    {
        index += 4;
        byte[] _b = GetBytes(index - 4, 4);
        if (BitConverter.IsLittleEndian) Array.Reverse(_b);
        return BitConverter.ToUInt32(_b, 0);
    }

    public string GetString()
    {
        // With a 2-byte prefix a string holds at most 65535 bytes. For example, prefix 00 05
        // followed by five ASCII bytes returns a 5-character string and moves index by 7.
        ushort len = GetUShort();
        CheckRange(index, len);
        index += len;
        return System.Text.Encoding.UTF8.GetString(bytes, index - len, len);
    }

    public string GetLongString()
    {
        // A negative length read here fails CheckRange because l < 0.
        int len = GetInt();
        CheckRange(index, len);
        index += len;
        return System.Text.Encoding.UTF8.GetString(bytes, index - len, len);
    }

    public byte[] GetBuffer()
    {
        // Returns bytes 0 to index - 1, header included: only what has been written, not the whole
        // allocated array.
        return GetBytes(0, index);
    }

    public Message SetInt(int val)
    {
        byte[] b = BitConverter.GetBytes(val);
        if (BitConverter.IsLittleEndian) Array.Reverse(b);
        // Setters do no range check of their own, so Array.Copy throws when the value does not fit
        // in the remaining space.
        Array.Copy(b, 0, bytes, index, 4);
        index += 4;
        return this;
    }

    public Message SetShort(int val)
    {
        byte[] b = BitConverter.GetBytes((short)val);
        if (BitConverter.IsLittleEndian) Array.Reverse(b);
        Array.Copy(b, 0, bytes, index, 2);
        index += 2;
        return this;
    }

    public Message SetUShort(int val)
    {
        // The UInt16 cast keeps only the low 16 bits of val.
        byte[] b = BitConverter.GetBytes((UInt16)val);
        if (BitConverter.IsLittleEndian) Array.Reverse(b);
        Array.Copy(b, 0, bytes, index, 2);
        index += 2;
        return this;
    }

    public Message SetLongString(string str)
    {
        var b = System.Text.Encoding.UTF8.GetBytes(str);
        // The length prefix goes out before the payload, which is the order GetLongString expects.
        SetInt(b.Length);
        Array.Copy(b, 0, bytes, index, b.Length);
        index = index + b.Length;
        return this;
    }

    public Message SetString(string str)
    {
        var b = System.Text.Encoding.UTF8.GetBytes(str);
        SetUShort(b.Length);
        Array.Copy(b, 0, bytes, index, b.Length);
        index = index + b.Length;
        return this;
    }

    /// <summary>
    /// No range check; writing past the end throws IndexOutOfRangeException.
    /// </summary>
    public Message setByte(byte b)
    {
        bytes[index] = b;
        index += 1;
        return this;
    }

    public static Message Session(UInt32 size)
    {
        // size + 1 reserves the header byte. index stays at 1, so the payload fills exactly size
        // bytes after it.
        var m = new Message(size + 1);
        m.bytes[0] = HEADER_SESSION;
        return m;
    }

    /// <summary>
    /// Values written into byte 0 so the receiver knows how to route the message.
    /// </summary>
    public static byte HEADER_HANDSHAKE = 1;
    public static byte HEADER_SESSION = 2;
    public static byte HEADER_ROOM = 3;
    public static byte HEADER_SERVICE = 4;

    public void Send()
    {
        NodeIOClient.Send(this);
    }
}
