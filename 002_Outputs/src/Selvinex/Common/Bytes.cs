using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.InteropServices;

namespace Selvinex.Common
{
	/// <summary>
	/// Provides byte array methods.
	/// </summary>
	internal static class Bytes
	{
		/// <summary>
		/// Combines byte arrays into a single one (null arrays count as empty).
		/// </summary>
		public static byte[] Combine(params byte[][] arrays)
		{
			var result = new List<byte>();
			foreach (var array in arrays)
				if (array != null)
					result.AddRange(array);
			return result.ToArray();
		}

		/// <summary>
		/// Copies a part of a byte array.
		/// </summary>
		public static byte[] Extract(byte[] data, int offset, int length)
		{
			var result = new byte[length];
			Buffer.BlockCopy(data, offset, result, 0, length);
			return result;
		}

		/// <summary>
		/// Copies the first bytes of a byte array.
		/// </summary>
		public static byte[] Extract(byte[] data, int length)
		{
			return Extract(data, 0, length);
		}

		/// <summary>
		/// Swaps the bytes of each pair (16 bit word) of a byte array.
		/// </summary>
		public static byte[] SwapPairs(byte[] data)
		{
			var result = (byte[])data.Clone();
			for (int i = 0; i + 1 < result.Length; i += 2)
			{
				result[i] = data[i + 1];
				result[i + 1] = data[i];
			}
			return result;
		}

		/// <summary>
		/// Tells if two parts of byte arrays hold the same bytes.
		/// </summary>
		public static bool Identical(byte[] data1, int offset1, byte[] data2, int offset2, int length)
		{
			if (data1 == null || data2 == null || offset1 + length > data1.Length || offset2 + length > data2.Length)
				return false;
			for (int i = 0; i < length; i++)
				if (data1[offset1 + i] != data2[offset2 + i])
					return false;
			return true;
		}

		/// <summary>
		/// Tells if the first bytes of two byte arrays are the same.
		/// </summary>
		public static bool Identical(byte[] data1, byte[] data2, int length)
		{
			return Identical(data1, 0, data2, 0, length);
		}

		/// <summary>
		/// Tells if two byte arrays are the same.
		/// </summary>
		public static bool Identical(byte[] data1, byte[] data2)
		{
			if (data1 == null || data2 == null)
				return data1 == data2;
			return data1.Length == data2.Length && Identical(data1, 0, data2, 0, data1.Length);
		}

		/// <summary>
		/// Searches a pattern in a part of a byte array.
		/// </summary>
		/// <returns>The index of the first match or -1 if the pattern was not found.</returns>
		public static int Search(byte[] data, byte[] pattern, int start, int amount)
		{
			for (int i = start; i + pattern.Length <= start + amount && i + pattern.Length <= data.Length; i++)
				if (Identical(data, i, pattern, 0, pattern.Length))
					return i;
			return -1;
		}

		/// <summary>
		/// Searches a pattern in a byte array.
		/// </summary>
		/// <returns>The index of the first match or -1 if the pattern was not found.</returns>
		public static int Search(byte[] data, byte[] pattern)
		{
			return Search(data, pattern, 0, data.Length);
		}

		/// <summary>
		/// Splits a byte array at each occurrence of a separator.
		/// </summary>
		/// <param name="data">The byte array.</param>
		/// <param name="separator">The separator.</param>
		/// <param name="empty">True if empty parts are returned, false if they are left out.</param>
		public static byte[][] Split(byte[] data, byte[] separator, bool empty)
		{
			var result = new List<byte[]>();
			int start = 0, index;
			while ((index = Search(data, separator, start, data.Length - start)) >= 0)
			{
				if (empty || index > start)
					result.Add(Extract(data, start, index - start));
				start = index + separator.Length;
			}
			if (empty || start < data.Length)
				result.Add(Extract(data, start, data.Length - start));
			return result.ToArray();
		}

		/// <summary>
		/// Parses a string of hexadecimal bytes, e.g. "01-A2-FF" or "01 A2 FF".
		/// </summary>
		public static byte[] Parse(string s)
		{
			var digits = s.Replace("-", string.Empty).Replace(" ", string.Empty).Replace(":", string.Empty);
			if (digits.Length % 2 != 0)
				throw new FormatException();
			var result = new byte[digits.Length / 2];
			for (int i = 0; i < result.Length; i++)
				result[i] = byte.Parse(digits.Substring(i * 2, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
			return result;
		}

		/// <summary>
		/// Counts the bits that are set in a byte array.
		/// </summary>
		public static int CountBits(byte[] data)
		{
			int result = 0;
			foreach (byte b in data)
				for (int value = b; value != 0; value >>= 1)
					result += value & 1;
			return result;
		}

		/// <summary>
		/// Calculates the CRC-16 (polynomial 0x8005, reflected, start value 0) of a part of a byte array.
		/// </summary>
		public static ushort Crc16(byte[] data, int offset, int length)
		{
			ushort crc = 0;
			for (int i = offset; i < offset + length; i++)
			{
				crc ^= data[i];
				for (int bit = 0; bit < 8; bit++)
					crc = (ushort)((crc & 1) != 0 ? (crc >> 1) ^ 0xA001 : crc >> 1);
			}
			return crc;
		}

		/// <summary>
		/// Calculates the CRC-16 of a byte array.
		/// </summary>
		public static ushort Crc16(byte[] data)
		{
			return Crc16(data, 0, data.Length);
		}

		/// <summary>
		/// Reads a structure from a part of a byte array.
		/// </summary>
		public static object ToStructure(byte[] data, int offset, Type type)
		{
			if (offset + Marshal.SizeOf(type) > data.Length)
				throw new ArgumentException("The data is shorter than the structure.", "data");
			var handle = GCHandle.Alloc(data, GCHandleType.Pinned);
			try
			{
				return Marshal.PtrToStructure(IntPtr.Add(handle.AddrOfPinnedObject(), offset), type);
			}
			finally
			{
				handle.Free();
			}
		}

		/// <summary>
		/// Reads a structure from the start of a byte array.
		/// </summary>
		public static object ToStructure(byte[] data, Type type)
		{
			return ToStructure(data, 0, type);
		}

		/// <summary>
		/// Writes a structure to a byte array.
		/// </summary>
		public static byte[] FromStructure(object structure)
		{
			var result = new byte[Marshal.SizeOf(structure)];
			var handle = GCHandle.Alloc(result, GCHandleType.Pinned);
			try
			{
				Marshal.StructureToPtr(structure, handle.AddrOfPinnedObject(), false);
			}
			finally
			{
				handle.Free();
			}
			return result;
		}
	}
}
