/*
 * Returns the CRC-32 of a whole byte array, or of the slice that starts at offset and runs count
 * bytes.
 */
using System;
using System.IO.Hashing;

/// <summary>
/// CRC-32（IEEE 802.3）.
/// セーブデータの改ざん・破損チェックに使う。
/// </summary>
public static class CRC32
{
	public static uint Compute(byte[] buffer)
	{
		return Crc32.HashToUInt32(buffer);
	}

	public static uint Compute(byte[] buffer, int offset, int count)
	{
		return Crc32.HashToUInt32(new ReadOnlySpan<byte>(buffer, offset, count));
	}
}
