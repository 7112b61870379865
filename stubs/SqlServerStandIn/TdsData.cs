// Part of the SQL Server stand-in: reading request values and writing TDS tokens and values.
using System.Buffers.Binary;
using System.Globalization;
using System.Text;

namespace SqlServerStandIn;

/// <summary>
/// Result columns go out as only these eight types, so SQL Server types such as decimal, money,
/// date or datetime2 have no counterpart here.
/// </summary>
public enum ColumnType { Int, BigInt, Bit, Float, DateTime, Guid, NVarChar, VarBinary }

public sealed class TdsWriter
{
    private readonly MemoryStream ms = new MemoryStream();
    public byte[] ToArray() => ms.ToArray();
    public void Byte(byte b) => ms.WriteByte(b);
    public void Bytes(byte[] b) => ms.Write(b);
    public void UShort(ushort v) { Span<byte> b = stackalloc byte[2]; BinaryPrimitives.WriteUInt16LittleEndian(b, v); ms.Write(b); }
    public void UShortBE(ushort v) { Span<byte> b = stackalloc byte[2]; BinaryPrimitives.WriteUInt16BigEndian(b, v); ms.Write(b); }
    public void Int(int v) { Span<byte> b = stackalloc byte[4]; BinaryPrimitives.WriteInt32LittleEndian(b, v); ms.Write(b); }
    public void Long(long v) { Span<byte> b = stackalloc byte[8]; BinaryPrimitives.WriteInt64LittleEndian(b, v); ms.Write(b); }

    public static byte[] BVarChar(string s) => new[] { (byte)s.Length }.Concat(Encoding.Unicode.GetBytes(s)).ToArray();
    public static byte[] BVarByte(byte[] b) => new[] { (byte)b.Length }.Concat(b).ToArray();

    public void EnvChange(byte type, byte[] newValue, byte[] oldValue)
    {
        Byte(0xE3);
        UShort((ushort)(1 + newValue.Length + oldValue.Length));
        Byte(type);
        Bytes(newValue);
        Bytes(oldValue);
    }

    public void Done(byte token, ushort status, ushort command, long rows)
    {
        Byte(token);
        UShort(status);
        UShort(command);
        Long(rows);
    }

    public void Error(int number, byte severity, string message)
    {
        var body = new TdsWriter();
        body.Int(number);
        body.Byte(1);
        body.Byte(severity);
        body.UShort((ushort)message.Length);
        body.Bytes(Encoding.Unicode.GetBytes(message));
        body.Bytes(BVarChar("SqlServerStandIn"));
        body.Byte(0);
        body.Int(1);
        byte[] b = body.ToArray();
        Byte(0xAA);
        UShort((ushort)b.Length);
        Bytes(b);
    }
}

public sealed class TdsReader
{
    private readonly byte[] data;
    private int pos;

    public TdsReader(byte[] data, int pos) { this.data = data; this.pos = pos; }
    public bool End => pos >= data.Length;
    public byte Byte() => data[pos++];
    public ushort UShort() { ushort v = BinaryPrimitives.ReadUInt16LittleEndian(data.AsSpan(pos)); pos += 2; return v; }
    public int Int() { int v = BinaryPrimitives.ReadInt32LittleEndian(data.AsSpan(pos)); pos += 4; return v; }
    public long Long() { long v = BinaryPrimitives.ReadInt64LittleEndian(data.AsSpan(pos)); pos += 8; return v; }
    public byte[] Bytes(int n) { byte[] b = data.AsSpan(pos, n).ToArray(); pos += n; return b; }
    public string UnicodeString(int chars) => Encoding.Unicode.GetString(Bytes(chars * 2));

    /// <summary>Reads TYPE_INFO and the value of one RPC parameter, as a SQLite value.</summary>
    public (string, object, bool) TypedValue(string name)
    {
        byte type = Byte();
        switch (type)
        {
            case 0x30: return (name, (long)Byte(), false);
            case 0x32: return (name, (long)(Byte() != 0 ? 1 : 0), false);
            case 0x34: return (name, (long)BinaryPrimitives.ReadInt16LittleEndian(Bytes(2)), false);
            case 0x38: return (name, (long)Int(), false);
            case 0x7F: return (name, Long(), false);
            case 0x3E: return (name, BitConverter.Int64BitsToDouble(Long()), false);
            case 0x3D: return (name, DateTimeValue(Bytes(8)), false);
            case 0x26: case 0x68: case 0x6D: case 0x6F: case 0x24:
            {
                Byte(); // max length
                int len = Byte();
                if (len == 0) return (name, DBNull.Value, false);
                byte[] b = Bytes(len);
                switch (type)
                {
                    case 0x26: return (name, len == 1 ? b[0] : len == 2 ? BitConverter.ToInt16(b) : len == 4 ? BitConverter.ToInt32(b) : BitConverter.ToInt64(b), false);
                    case 0x68: return (name, (long)(b[0] != 0 ? 1 : 0), false);
                    case 0x6D: return (name, len == 4 ? BitConverter.ToSingle(b) : BitConverter.ToDouble(b), false);
                    case 0x6F: return (name, DateTimeValue(b), false);
                    // A uniqueidentifier parameter becomes lowercase hyphenated text for SQLite,
                    // not a 16-byte value as SQL Server keeps it.
                    default: return (name, new Guid(b).ToString("D"), false);
                }
            }
            case 0xA7: case 0xAF: case 0xE7: case 0xEF: case 0xA5: case 0xAD:
            {
                ushort max = UShort();
                Encoding encoding = type == 0xE7 || type == 0xEF ? Encoding.Unicode : type == 0xA5 || type == 0xAD ? null : CollationEncoding(Bytes(5));
                if (encoding == Encoding.Unicode) Bytes(5);
                byte[] b;
                if (max == 0xFFFF) b = Plp();
                else { ushort len = UShort(); b = len == 0xFFFF ? null : Bytes(len); }
                return Text(name, b, encoding);
            }
            case 0x23: case 0x63: case 0x22:
            {
                Int(); // max length
                Encoding encoding = type == 0x63 ? Encoding.Unicode : type == 0x22 ? null : CollationEncoding(Bytes(5));
                if (type == 0x63) Bytes(5);
                int len = Int();
                return Text(name, len == -1 ? null : Bytes(len), encoding);
            }
            // Other parameter types, such as decimal, money or datetime2, throw here, where SQL
            // Server accepts them. Execute does not catch this exception, so the session closes
            // without an error reply.
            default: throw new InvalidDataException($"unsupported parameter type 0x{type:X2} for {name}");
        }
    }

    private static (string, object, bool) Text(string name, byte[] b, Encoding encoding)
    {
        if (b == null) return (name, DBNull.Value, encoding != null);
        if (encoding == null) return (name, b, false);
        return (name, encoding.GetString(b), true);
    }

    private byte[] Plp()
    {
        ulong total = (ulong)Long();
        if (total == ulong.MaxValue) return null;
        var ms = new MemoryStream();
        for (int chunk = Int(); chunk != 0; chunk = Int()) ms.Write(Bytes(chunk));
        return ms.ToArray();
    }

    /// <summary>The code page of a collation: from its LCID, e.g. 936 for Chinese_PRC.</summary>
    private static Encoding CollationEncoding(byte[] collation)
    {
        // Only the LCID in the collation's low 20 bits is used, and its flags and sort id are
        // ignored. An LCID with no culture or code page falls back to Latin1.
        int lcid = collation[0] | collation[1] << 8 | (collation[2] & 0x0F) << 16;
        try { return Encoding.GetEncoding(new CultureInfo(lcid).TextInfo.ANSICodePage); }
        catch (Exception) { return Encoding.Latin1; }
    }

    /// <summary>
    /// Datetime parameters become text in ColumnTypes.Format's form, because SQLite stores them as
    /// text rather than as SQL Server's binary datetime.
    /// </summary>
    private static string DateTimeValue(byte[] b)
    {
        DateTime value = b.Length == 4
            ? new DateTime(1900, 1, 1).AddDays(BitConverter.ToUInt16(b, 0)).AddMinutes(BitConverter.ToUInt16(b, 2))
            : new DateTime(1900, 1, 1).AddDays(BitConverter.ToInt32(b, 0)).AddMilliseconds(Math.Round(BitConverter.ToUInt32(b, 4) * 10 / 3.0));
        return ColumnTypes.Format(value);
    }
}

public static class ColumnTypes
{
    private static readonly string[] DateFormats = { "yyyy-MM-dd HH:mm:ss.fff", "yyyy-MM-dd HH:mm:ss", "yyyy-MM-dd HH:mm", "yyyy-MM-dd" };

    /// <summary>Datetime values are stored as this text, which sorts in time order.</summary>
    public static string Format(DateTime value) => value.ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture);

    /// <summary>The column's type: from its declared type, else from its first non-null value.</summary>
    public static ColumnType Of(string declared, object sample)
    {
        string d = (declared ?? string.Empty).ToLowerInvariant();
        if (d.Contains("uniqueidentifier")) return ColumnType.Guid;
        if (d.Contains("date") || d.Contains("time")) return ColumnType.DateTime;
        if (d == "bit") return ColumnType.Bit;
        if (d.Contains("bigint")) return ColumnType.BigInt;
        if (d.Contains("int")) return ColumnType.Int;
        if (d.Contains("char") || d.Contains("text")) return ColumnType.NVarChar;
        return sample switch
        {
            long => ColumnType.Int,
            double => ColumnType.Float,
            byte[] => ColumnType.VarBinary,
            _ => ColumnType.NVarChar
        };
    }

    public static void WriteTypeInfo(TdsWriter w, ColumnType type, byte[] collation)
    {
        switch (type)
        {
            case ColumnType.Int: case ColumnType.BigInt: w.Byte(0x26); w.Byte(type == ColumnType.Int ? (byte)4 : (byte)8); break;
            case ColumnType.Bit: w.Byte(0x68); w.Byte(1); break;
            case ColumnType.Float: w.Byte(0x6D); w.Byte(8); break;
            case ColumnType.DateTime: w.Byte(0x6F); w.Byte(8); break;
            case ColumnType.Guid: w.Byte(0x24); w.Byte(16); break;
            case ColumnType.VarBinary: w.Byte(0xA5); w.UShort(0xFFFF); break;
            // Every text column is declared nvarchar(max) with the session collation and every
            // binary column varbinary(max), not with the declared lengths that SQL Server reports.
            default: w.Byte(0xE7); w.UShort(0xFFFF); w.Bytes(collation); break;
        }
    }

    public static void WriteValue(TdsWriter w, ColumnType type, object value)
    {
        if (value is DBNull || value == null) { WriteNull(w, type); return; }
        switch (type)
        {
            case ColumnType.Int: case ColumnType.BigInt:
                if (!long.TryParse(Convert.ToString(value, CultureInfo.InvariantCulture), out long l)) { WriteNull(w, type); return; }
                if (type == ColumnType.Int) { w.Byte(4); w.Int((int)l); } else { w.Byte(8); w.Long(l); }
                return;
            case ColumnType.Bit: w.Byte(1); w.Byte(Convert.ToString(value, CultureInfo.InvariantCulture) is "0" or "" ? (byte)0 : (byte)1); return;
            case ColumnType.Float: w.Byte(8); w.Long(BitConverter.DoubleToInt64Bits(Convert.ToDouble(value, CultureInfo.InvariantCulture))); return;
            case ColumnType.DateTime:
                if (!DateTime.TryParseExact(value.ToString(), DateFormats, CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime d)) { WriteNull(w, type); return; }
                TimeSpan t = d - new DateTime(1900, 1, 1);
                w.Byte(8); w.Int((int)Math.Floor(t.TotalDays)); w.Int((int)Math.Round(d.TimeOfDay.TotalMilliseconds * 0.3)); return;
            case ColumnType.Guid:
                if (!Guid.TryParse(value.ToString(), out Guid g)) { WriteNull(w, type); return; }
                w.Byte(16); w.Bytes(g.ToByteArray()); return;
            default:
                byte[] b = value is byte[] bytes ? bytes : Encoding.Unicode.GetBytes(Convert.ToString(value, CultureInfo.InvariantCulture));
                w.Long(b.Length);
                if (b.Length > 0) { w.Int(b.Length); w.Bytes(b); }
                w.Int(0);
                return;
        }
    }

    private static void WriteNull(TdsWriter w, ColumnType type)
    {
        if (type is ColumnType.NVarChar or ColumnType.VarBinary) w.Long(-1); else w.Byte(0);
    }
}
