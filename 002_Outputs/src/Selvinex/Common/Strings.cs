using System;
using System.IO;
using System.Linq;
using System.Text;

namespace Selvinex.Common
{
	/// <summary>
	/// Provides string methods.
	/// </summary>
	internal static class Strings
	{
		/// <summary>
		/// Creates a string which is generated of all the objects followed by a call to ToString() of each. All parts of the sequence are divided by a single space.
		/// </summary>
		/// <param name="objects">Objects to be examined</param>
		public static String WordSequence(params object[] objects)
		{
			// A null array gives an empty string. Trim removes only outer whitespace, e.g. ("a",
			// "", "b") gives "a  b".
			return (objects == null ? String.Empty : String.Join(" ", objects).Trim());
		}

		/// <summary>
		/// Gets all words of the string.
		/// </summary>
		/// <param name="s">String to be examined</param>
		public static String[] GetWords(string s, string divider)
		{
			// Empty entries are dropped, so repeated dividers yield no empty words: "a  b" gives
			// {"a", "b"}.
			return s.Split(new String[] { divider }, StringSplitOptions.RemoveEmptyEntries);
		}

		/// <summary>
		/// Gets all words of the string.
		/// </summary>
		/// <param name="s">String to be examined</param>
		public static String[] GetWords(this string s)
		{
			return GetWords(s, " ");
		}

		/// <summary>
		/// Adds an ellipsis to a text.
		/// </summary>
		public static String AddEllipsis(string text)
		{
			return string.Format("{0}...", text);
		}

		/// <summary>
		/// Converts a byte array to a string.
		/// </summary>
		public static String FromNullTerminated(byte[] data, int offset, int length)
		{
			// Stops at the first zero byte and skips bytes below 32. Each byte becomes the char
			// with the same code. Example: {0x41, 0x09, 0x42, 0x00, 0x43} gives "AB".
			var sb = new StringBuilder();

			for (int i = 0; i < length; i++)
			{
				// Reaching a terminating character
				if (data[i + offset] == 0)
					break;
				if (data[i + offset] >= 32)
					sb.Append((char)data[i + offset]);
			}

			return sb.ToString();
		}

		/// <summary>
		/// Converts a byte array to a string.
		/// </summary>
		public static String FromNullTerminated(byte[] data)
		{
			return FromNullTerminated(data, 0, data.Length);
		}

		/// <summary>
		/// Converts a string to a byte array.
		/// </summary>
		public static void ToNullTerminated(string text, byte[] data, int offset, int length)
		{
			// ASCII encoding turns non-ASCII characters into '?'. The text is cut to length and
			// the rest zero-filled. When the text fills the whole range, no terminating zero is
			// written. Example: "ABC" into 5 bytes gives 41 42 43 00 00.
			var array = Encoding.ASCII.GetBytes(text);

			for (int i = 0; i < length; i++)
				data[i + offset] = array.Length > i ? array[i] : (byte)0;
		}

		/// <summary>
		/// Converts a string to a byte array.
		/// </summary>
		public static void ToNullTerminated(string text, byte[] data)
		{
			ToNullTerminated(text, data, 0, data.Length);
		}

		/// <summary>
		/// Converts a byte array to a string.
		/// </summary>
		public static String FromUnicode(byte[] data, int offset, int length)
		{
			var sb = new StringBuilder();

			// Reads length / 2 UTF-16 units in machine byte order, and an odd trailing byte is
			// ignored. Reading stops at a zero char, and chars below space are skipped.
			for (int i = 0; i < length / 2; i++)
			{
				char c = BitConverter.ToChar(data, i * 2 + offset);

				// Reaching a terminating character
				if (c == 0)
					break;
				if (c >= ' ')
					sb.Append(c);
			}

			return sb.ToString();
		}

		/// <summary>
		/// Converts a byte array to a string.
		/// </summary>
		public static String FromUnicode(byte[] data)
		{
			return FromUnicode(data, 0, data.Length);
		}

		/// <summary>
		/// Converts a string to a byte array.
		/// </summary>
		public static void ToUnicode(string text, byte[] data, int offset, int length)
		{
			// Encoding.Unicode is UTF-16 little-endian and length counts bytes, so "AB" into 6
			// bytes gives 41 00 42 00 00 00. An odd length cuts the last char in half.
			var array = Encoding.Unicode.GetBytes(text);

			for (int i = 0; i < length; i++)
				data[i + offset] = array.Length > i ? array[i] : (byte)0;
		}

		/// <summary>
		/// Converts a string to a byte array.
		/// </summary>
		public static void ToUnicode(string text, byte[] data)
		{
			ToUnicode(text, data, 0, data.Length);
		}

		/// <summary>
		/// Reads the entire .csv (.txt) file.
		/// </summary>
		/// <param name="file">Filename of the file to be read</param>
		/// <param name="divider">Divider used in the file</param>
		public static String[,] ReadCsvData(string file, string divider)
		{
			var text = File.ReadAllLines(file);
			// The result is rectangular: its width is the column count of the longest row, and
			// shorter rows are padded with empty strings. Example: "a;b" and "c" with ";" give a
			// 2x2 array with [1,1] empty. Quotes get no special treatment.
			var columns = 0;

			// Find the maximum number of columns of the entire array
			Array.ForEach(text, i => columns = Math.Max(columns, i.Split(new String[] { divider }, StringSplitOptions.None).Length));

			var array = new String[text.Length, columns];

			for (int n = 0; n < text.Length; n++)
			{
				String[] data = text[n].Split(new String[] { divider }, StringSplitOptions.None);

				for (int i = 0; i < columns; i++)
					array[n, i] = (i < data.Length ? data[i] : String.Empty);
			}

			return array;
		}
	}
}
