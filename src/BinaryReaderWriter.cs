/*
 * Writes unsigned integers to a stream in a chosen byte order, reversing BitConverter's
 * machine-order bytes when needed.
 */
using System;
using System.IO;

namespace WebSockets.Common
{
	public class BinaryReaderWriter
	{
		public static void WriteUShort(ushort value, Stream stream, bool isLittleEndian)
		{
			WriteBytes(BitConverter.GetBytes(value), stream, isLittleEndian);
		}

		public static void WriteULong(ulong value, Stream stream, bool isLittleEndian)
		{
			WriteBytes(BitConverter.GetBytes(value), stream, isLittleEndian);
		}

		private static void WriteBytes(byte[] buffer, Stream stream, bool isLittleEndian)
		{
			// For example, ushort 200 with isLittleEndian false on a little-endian machine gives
			// C8 00, which is reversed to 00 C8.
			if (BitConverter.IsLittleEndian != isLittleEndian)
			{
				Array.Reverse(buffer);
			}

			stream.Write(buffer, 0, buffer.Length);
		}
	}
}
