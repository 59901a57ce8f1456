/*
 * Serializes integers, floats, 3D points and directions into a byte array the caller supplies, and
 * reads them back. Each Pack method writes at p_startIdx and returns the index just past its
 * bytes. Each Unpack method reads the same number of bytes and returns the next index. Callers
 * chain calls by passing each result into the next call, and must unpack in the same order, with
 * the same ranges and bit widths used to pack. Multi-byte integers are little-endian. Floats and
 * point coordinates are quantized into fixed steps between a minimum and a maximum by FloatToFixed
 * and read back by FixedToFloat.
 */
using System.Text;
using UnityEngine;

public class BytePacker
{
    /// <summary>
    /// Writes the low byte first, so 0x1234 becomes 0x34 then 0x12, and returns p_startIdx + 2.
    /// </summary>
    public static int PackShort(byte[] p_bytes, int p_startIdx, ushort p_value)
    {
        p_bytes[p_startIdx++] = (byte)(p_value & 0xff);
        p_bytes[p_startIdx++] = (byte)((p_value >> 8) & 0xff);

        return p_startIdx;
    }

    /// <summary>
    /// Reverses PackShort: the bytes 0x34, 0x12 rebuild 0x1234.
    /// </summary>
    public static int UnpackShort(byte[] p_bytes, int p_startIdx, out ushort p_value)
    {
        byte b1 = p_bytes[p_startIdx++];
        byte b2 = p_bytes[p_startIdx++];

        p_value = (ushort)(b1 | (b2 << 8));

        return p_startIdx;
    }

    /// <summary>
    /// Keeps only the low 24 bits in three little-endian bytes, so 0x01ABCDEF is written as EF CD
    /// AB and the 0x01 is lost.
    /// </summary>
    public static int PackSemiInt(byte[] p_bytes, int p_startIdx, uint p_value)
    {
        p_bytes[p_startIdx++] = (byte)(p_value & 0xff);
        p_bytes[p_startIdx++] = (byte)((p_value >> 8) & 0xff);
        p_bytes[p_startIdx++] = (byte)((p_value >> 16) & 0xff);

        return p_startIdx;
    }

    public static int UnpackSemiInt(byte[] p_bytes, int p_startIdx, out uint p_value)
    {
        byte b1 = p_bytes[p_startIdx++];
        byte b2 = p_bytes[p_startIdx++];
        byte b3 = p_bytes[p_startIdx++];

        p_value = (uint)(b1 | (b2 << 8) | (b3 << 16));

        return p_startIdx;
    }

    /// <summary>
    /// Writes the low 16 bits and then the high 16 bits, which gives the same byte order as a
    /// four-byte little-endian write.
    /// </summary>
    public static int PackInt(byte[] p_bytes, int p_startIdx, uint p_value)
    {
        p_startIdx = PackShort(p_bytes, p_startIdx, (ushort)(p_value & 0xffff));
        p_startIdx = PackShort(p_bytes, p_startIdx, (ushort)((p_value >> 16) & 0xffff));

        return p_startIdx;
    }

    public static int UnpackInt(byte[] p_bytes, int p_startIdx, out uint p_value)
    {
        ushort s1;
        p_startIdx = UnpackShort(p_bytes, p_startIdx, out s1);

        ushort s2;
        p_startIdx = UnpackShort(p_bytes, p_startIdx, out s2);

        p_value = (uint)(s1 | (s2 << 16));

        return p_startIdx;
    }

    public static int PackLong(byte[] p_bytes, int p_startIdx, ulong p_value)
    {
        p_startIdx = PackInt(p_bytes, p_startIdx, (uint)(p_value & 0xffffffff));
        p_startIdx = PackInt(p_bytes, p_startIdx, (uint)((p_value >> 32) & 0xffffffff));

        return p_startIdx;
    }

    public static int UnpackLong(byte[] p_bytes, int p_startIdx, out ulong p_value)
    {
        uint i1;
        p_startIdx = UnpackInt(p_bytes, p_startIdx, out i1);

        uint i2;
        p_startIdx = UnpackInt(p_bytes, p_startIdx, out i2);

        // Each half is widened to ulong before the shift, because shifting a 32-bit value by 32
        // would shift by zero and leave i2 in the low bits.
        p_value = (ulong)i1 | ((ulong)i2 << 32);

        return p_startIdx;
    }

    /// <summary>
    /// Writes 7 bits per byte, lowest group first, and sets the top bit while more groups follow.
    /// For example, 300 gives 0xAC (44 plus the continuation bit) and then 0x02. Zero is written as
    /// a single 0x00 byte, and a uint never needs more than five bytes.
    /// </summary>
    public static int PackVarInt(byte[] p_bytes, int p_startIdx, uint p_value)
    {
        int i;

        for (i = 0; i < 5; i++)
        {
            byte b = (byte)(p_value & 0x7f);

            p_value >>= 7;

            if (p_value != 0)
            {
                b |= (1 << 7);
            }

            p_bytes[p_startIdx++] = b;

            if (p_value == 0)
            {
                break;
            }
        }

        if (i == 5)
        {
            Debug.LogWarning("[BytePacker::PackVarInt] Number seems to be too big. Something probably went wrong...");
        }

        return p_startIdx;
    }

    /// <summary>
    /// Ors each byte's low 7 bits in at a shift of 7 * i and stops after the first byte whose top
    /// bit is clear. For example, 0xAC 0x02 gives 44 | (2 &lt;&lt; 7) = 300. At most five bytes are
    /// consumed.
    /// </summary>
    public static int UnpackVarInt(byte[] p_bytes, int p_startIdx, out uint p_value)
    {
        p_value = 0;

        int i;

        for (i = 0; i < 5; i++)
        {
            uint b = p_bytes[p_startIdx++];

            // On the fifth byte the shift is 28, so only that byte's low four bits fit in the
            // uint.
            p_value |= (b & 0x7f) << ((7 * i) & 0x1f);

            if ((b & (1 << 7)) == 0)
            {
                break;
            }
        }

        if (i == 5)
        {
            Debug.LogWarning("[BytePacker::UnpackVarInt] Number seems to be too big. Something probably went wrong...");
        }

        return p_startIdx;
    }

    /// <summary>
    /// Writes the lowest p_numBytes bytes of p_value, least significant first, and drops any higher
    /// bits. A count of zero or less writes nothing.
    /// </summary>
    public static int PackFixedLong(byte[] p_bytes, int p_startIdx, ulong p_value, int p_numBytes)
    {
        for (int i = 0; i < p_numBytes; i++)
        {
            p_bytes[p_startIdx++] = (byte)(p_value & 0xff);
            p_value >>= 8;
        }

        return p_startIdx;
    }

    public static int UnpackFixedLong(byte[] p_bytes, int p_startIdx, out ulong p_value, int p_numBytes)
    {
        p_value = 0;

        for (int i = 0; i < p_numBytes; i++)
        {
            // The mask keeps the shift in 0..63, the width of a ulong, so up to eight bytes each
            // fill their own byte position.
            p_value |= ((ulong)(p_bytes[p_startIdx++])) << ((8 * i) & 0x3f);
        }

        return p_startIdx;
    }

    /// <summary>
    /// Maps p_num linearly into 0..1 across [min, max], clamps it, scales it to 0..p_fixedRange and
    /// rounds. For example, 0 in [-90, 90] with a range of 127 gives 63.5, which rounds to 64.
    /// Inputs outside the bounds end up at 0 or at p_fixedRange.
    /// </summary>
    private static uint FloatToFixed(float p_num, int p_fixedRange, float p_minValue, float p_maxValue)
    {
        return (uint)(Mathf.RoundToInt(Mathf.Clamp01((p_num - p_minValue) / (p_maxValue - p_minValue)) * p_fixedRange));
    }

    /// <summary>
    /// Applies the linear inverse of FloatToFixed without clamping. For example, 64 of 127 in [-90,
    /// 90] gives about 0.71, so a round trip can be off by up to half a step.
    /// </summary>
    private static float FixedToFloat(uint p_num, int p_fixedRange, float p_minValue, float p_maxValue)
    {
        return (float)(p_num) / p_fixedRange * (p_maxValue - p_minValue) + p_minValue;
    }

    /// <summary>
    /// Turns a direction into a yaw in [-180, 180] and a pitch in [-90, 90]. The pitch is quantized
    /// to p_precisionX bits and stored in the high field. The yaw is quantized to p_precisionY bits
    /// and stored in the low field. For example, forward (0,0,1) with widths 7 and 9 gives pitch
    /// code 64 and yaw code 256, which packs to (64 &lt;&lt; 9) | 256 = 33024.
    /// </summary>
    public static uint EncodeDirectionWithPrecision(Vector3 p_value, int p_precisionX, int p_precisionY)
    {
        int precisionModX = (1 << p_precisionX) - 1;
        int precisionModY = (1 << p_precisionY) - 1;

        Vector3 noYValue = p_value;
        noYValue.y = 0;

        // Vector3.Angle is unsigned (0..180), so the sign of x decides which side of forward the
        // yaw falls on.
        float horizontal = Vector3.Angle(Vector3.forward, noYValue);

        if (noYValue.x < 0)
        {
            horizontal = -horizontal;
        }

        // For a vector not on the horizontal plane, the angle from up minus 90 gives the size of
        // its elevation. A flat vector gets zero directly.
        float vertical = p_value.y != 0 ? Mathf.Abs(Vector3.Angle(Vector3.up, p_value) - 90) : 0;

        // Upward vectors get a negative pitch because the decoder rotates about Vector3.right,
        // where a positive angle tilts forward downward.
        if (p_value.y > 0)
        {
            vertical = -vertical;
        }

        uint verticalCoded = FloatToFixed(vertical, precisionModX, -90, 90);
        uint horizontalCoded = FloatToFixed(horizontal, precisionModY, -180, 180);

        uint encoded = (verticalCoded << p_precisionY) | horizontalCoded;

        return encoded;
    }

    /// <summary>
    /// Takes the two fields out with the same widths used to encode them, converts them back to
    /// degrees, and rotates forward by the pitch about right and then by the yaw about up. The
    /// result has unit length.
    /// </summary>
    public static Vector3 DecodeDirectionWithPrecision(uint p_packed, int p_precisionX, int p_precisionY)
    {
        int precisionModX = (1 << p_precisionX) - 1;
        int precisionModY = (1 << p_precisionY) - 1;

        float vertical = FixedToFloat((uint)((p_packed >> p_precisionY) & precisionModX), precisionModX, -90, 90);
        float horizontal = FixedToFloat((uint)(p_packed & precisionModY), precisionModY, -180, 180);

        return Quaternion.AngleAxis(horizontal, Vector3.up) * Quaternion.AngleAxis(vertical, Vector3.right) * Vector3.forward;
    }

    /// <summary>
    /// Uses one byte, giving 256 levels across [minValue, maxValue]. Values outside the range are
    /// clamped.
    /// </summary>
    public static int PackSmallFloat(byte[] p_bytes, int p_startIdx, float p_value, float minValue, float maxValue)
    {
        p_bytes[p_startIdx++] = (byte)FloatToFixed(p_value, 0xFF, minValue, maxValue);

        return p_startIdx;
    }

    public static int UnpackSmallFloat(byte[] p_bytes, int p_startIdx, out float p_value, float minValue, float maxValue)
    {
        p_value = FixedToFloat(p_bytes[p_startIdx++], 0xFF, minValue, maxValue);

        return p_startIdx;
    }

    /// <summary>
    /// Uses 16 bits, giving 65535 steps. For example, across 0..100 each step is about 0.0015.
    /// </summary>
    public static int PackFloat(byte[] p_bytes, int p_startIdx, float p_value, float minValue, float maxValue)
    {
        p_startIdx = PackShort(p_bytes, p_startIdx, (ushort)FloatToFixed(p_value, 0xffff, minValue, maxValue));

        return p_startIdx;
    }

    public static int UnpackFloat(byte[] p_bytes, int p_startIdx, out float p_value, float minValue, float maxValue)
    {
        ushort i1;
        p_startIdx = UnpackShort(p_bytes, p_startIdx, out i1);

        p_value = FixedToFloat(i1, 0xffff, minValue, maxValue);

        return p_startIdx;
    }

    /// <summary>
    /// Six bytes give 48 bits, split 16/16/16 by PackPoint.
    /// </summary>
    public static int PackLargePoint(byte[] p_bytes, int p_startIdx, Vector3 p_value, Vector3 minValue, Vector3 maxValue)
    {
        return PackPoint(p_bytes, p_startIdx, p_value, minValue, maxValue, 6);
    }

    public static int UnpackLargePoint(byte[] p_bytes, int p_startIdx, out Vector3 p_value, Vector3 minValue, Vector3 maxValue)
    {
        return UnpackPoint(p_bytes, p_startIdx, out p_value, minValue, maxValue, 6);
    }

    /// <summary>
    /// Four bytes give 32 bits, split 11/10/11, with Y taking the remainder.
    /// </summary>
    public static int PackMediumPoint(byte[] p_bytes, int p_startIdx, Vector3 p_value, Vector3 minValue, Vector3 maxValue)
    {
        return PackPoint(p_bytes, p_startIdx, p_value, minValue, maxValue, 4);
    }

    public static int UnpackMediumPoint(byte[] p_bytes, int p_startIdx, out Vector3 p_value, Vector3 minValue, Vector3 maxValue)
    {
        return UnpackPoint(p_bytes, p_startIdx, out p_value, minValue, maxValue, 4);
    }

	/// <summary>
	/// Three bytes give 24 bits, split 8/8/8.
	/// </summary>
	public static int PackSmallPoint(byte[] p_bytes, int p_startIdx, Vector3 p_value, Vector3 minValue, Vector3 maxValue)
    {
        return PackPoint(p_bytes, p_startIdx, p_value, minValue, maxValue, 3);
    }

	public static int UnpackSmallPoint(byte[] p_bytes, int p_startIdx, out Vector3 p_value, Vector3 minValue, Vector3 maxValue)
    {
        return UnpackPoint(p_bytes, p_startIdx, out p_value, minValue, maxValue, 3);
    }
	
    public static int PackPoint(byte[] p_bytes, int p_startIdx, Vector3 p_value, Vector3 minValue, Vector3 maxValue, int p_numBytes)
    {
        int numBits = 8 * p_numBytes;
        // X and Z get the rounded-up third of the bits, and Y gets what is left, so the three
        // widths add up exactly to 8 * p_numBytes.
        int bitsX = Mathf.CeilToInt(numBits / 3.0f);
        int bitsY = numBits - 2 * bitsX;
        int bitsZ = bitsX;

        return PackPoint(p_bytes, p_startIdx, p_value, minValue, maxValue, bitsX, bitsY, bitsZ);
    }

    public static int UnpackPoint(byte[] p_bytes, int p_startIdx, out Vector3 p_value, Vector3 minValue, Vector3 maxValue, int p_numBytes)
    {
        int numBits = 8 * p_numBytes;
        int bitsX = Mathf.CeilToInt(numBits / 3.0f);
        int bitsY = numBits - 2 * bitsX;
        int bitsZ = bitsX;

        return UnpackPoint(p_bytes, p_startIdx, out p_value, minValue, maxValue, bitsX, bitsY, bitsZ);
    }

    /// <summary>
    /// Quantizes each axis to its own width and stacks X in the high bits, Y in the middle and Z in
    /// the low bits. It then writes just enough whole bytes to hold the total.
    /// </summary>
    public static int PackPoint(byte[] p_bytes, int p_startIdx, Vector3 p_value, Vector3 minValue, Vector3 maxValue, int p_bitsX, int p_bitsY, int p_bitsZ)
    {
        int modX = (1 << p_bitsX) - 1;
        int modY = (1 << p_bitsY) - 1;
        int modZ = (1 << p_bitsZ) - 1;

        ulong pX = FloatToFixed(p_value.x, modX, minValue.x, maxValue.x);
        ulong pY = FloatToFixed(p_value.y, modY, minValue.y, maxValue.y);
        ulong pZ = FloatToFixed(p_value.z, modZ, minValue.z, maxValue.z);

        // The shifts are done on ulong, so the three widths together may use up to 64 bits.
        ulong packed = (pX << (p_bitsY + p_bitsZ)) | (pY << p_bitsZ) | pZ;
        int totalBits = p_bitsX + p_bitsY + p_bitsZ;
        int totalBytes = Mathf.CeilToInt(totalBits / 8.0f);

        p_startIdx = PackFixedLong(p_bytes, p_startIdx, packed, totalBytes);

        return p_startIdx;
    }

    /// <summary>
    /// Reads the same byte count as PackPoint and takes the fields off in reverse order: Z from the
    /// lowest bits, then Y, then X.
    /// </summary>
    public static int UnpackPoint(byte[] p_bytes, int p_startIdx, out Vector3 p_value, Vector3 minValue, Vector3 maxValue, int p_bitsX, int p_bitsY, int p_bitsZ)
    {
        int modX = (1 << p_bitsX) - 1;
        int modY = (1 << p_bitsY) - 1;
        int modZ = (1 << p_bitsZ) - 1;

        ulong packed;
        int totalBits = p_bitsX + p_bitsY + p_bitsZ;
        int totalBytes = Mathf.CeilToInt(totalBits / 8.0f);

        p_startIdx = UnpackFixedLong(p_bytes, p_startIdx, out packed, totalBytes);

        uint pZ = (uint)(packed & (uint)modZ);
        packed >>= p_bitsZ;
        uint pY = (uint)(packed & (uint)modY);
        packed >>= p_bitsY;
        uint pX = (uint)(packed & (uint)modX);

        p_value.x = FixedToFloat(pX, modX, minValue.x, maxValue.x);
        p_value.y = FixedToFloat(pY, modY, minValue.y, maxValue.y);
        p_value.z = FixedToFloat(pZ, modZ, minValue.z, maxValue.z);

        return p_startIdx;
    }

    /// <summary>
    /// When normalized is false, the vector is normalized first and then passed to the
    /// three-argument overload.
    /// </summary>
    public static int PackDirection(byte[] p_bytes, int p_startIdx, Vector3 p_value, bool normalized)
    {
        if (normalized)
        {
            return PackDirection(p_bytes, p_startIdx, p_value);
        }

        return PackDirection(p_bytes, p_startIdx, p_value.normalized);
    }

    public static int PackDirection(byte[] p_bytes, int p_startIdx, Vector3 p_value)
    {
		// 12 + 12 bits make 24, which fills exactly the three bytes PackSemiInt writes.
		uint packedDirection = EncodeDirectionWithPrecision(p_value, 12, 12);
		p_startIdx = PackSemiInt(p_bytes, p_startIdx, packedDirection);

        return p_startIdx;
    }

    public static int UnpackDirection(byte[] p_bytes, int p_startIdx, out Vector3 p_value)
    {
        uint data;
        p_startIdx = UnpackSemiInt(p_bytes, p_startIdx, out data);

        p_value = DecodeDirectionWithPrecision(data, 12, 12);

        return p_startIdx;
    }

    public static int PackMediumDirection(byte[] p_bytes, int p_startIdx, Vector3 p_value)
    {
        // 7 pitch bits plus 9 yaw bits make 16, so the code fits the ushort that PackShort writes.
        ushort packedDirection = (ushort)EncodeDirectionWithPrecision(p_value, 7, 9);
		p_startIdx = PackShort(p_bytes, p_startIdx, packedDirection);

        return p_startIdx;
    }

    public static int UnpackMediumDirection(byte[] p_bytes, int p_startIdx, out Vector3 p_value)
    {
        ushort packedDirection;
        p_startIdx = UnpackShort(p_bytes, p_startIdx, out packedDirection);

        p_value = DecodeDirectionWithPrecision(packedDirection, 7, 9);

        return p_startIdx;
    }

    /// <summary>
    /// Writes the bits from most significant to least, with a space after the high nibble. For
    /// example, 0xA5 becomes "1010 0101".
    /// </summary>
    public static string ByteToString(byte b)
    {
        StringBuilder sb = new StringBuilder();

        // print byte
        for (int j = 7; j >= 0; j--)
        {
            sb.Append(((b >> j) & 1) == 1 ? "1" : "0");
            if (j == 4)
            {
                sb.Append(" ");
            }
        }

        return sb.ToString();
    }
}
