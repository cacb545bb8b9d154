/*
 * String and sequence helpers. They parse decimal or 0x-prefixed hex integers, either throwing or
 * reporting failure through a bool. They also turn loosely separated hex text into bytes and
 * narrow ints to bytes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Beldebex.Extention.Classes
{
	public static class ExtentionFuncs
	{
		/// <summary>
		/// 转换成整数
		/// </summary>
		public static int toInt32(this string s)
		{
			// After trimming, only an optional minus with decimal digits, or 0x followed by hex
			// digits, is accepted; anything else throws FormatException. An out-of-range decimal
			// value throws from Convert.ToInt32, while hex above 0x7FFFFFFF wraps negative:
			// 0xFFFFFFFF gives -1.
			Regex re = new Regex("^-?[0-9]+$");  // 十进制整数
			Regex re_16 = new Regex(@"^0[xX][0-9a-fA-F]+$");
			int result;

			// 去除前后空格
			s = s.Trim();

			// 转换为Int32
			if (re.IsMatch(s))
			{
				result = Convert.ToInt32(s, 10);
			}
			else if (re_16.IsMatch(s))
			{
				result = Convert.ToInt32(s, 16);
			}
			else
				throw new System.FormatException();
			return result;
		}
		public static bool toInt32(this string s, out int value)
		{
			value = 0;
			// Overflow from Convert is caught here, so an input such as 99999999999 returns false
			// with value left at 0.
			try
			{
				if (string.IsNullOrEmpty(s))
				{
					return false;
				}
				Regex re = new Regex("^-?[0-9]+$");  // 十进制整数
				Regex re_16 = new Regex(@"^0[xX][0-9a-fA-F]+$");

				// 去除前后空格
				s = s.Trim();

				// 转换为Int32
				if (re.IsMatch(s))
				{
					value = Convert.ToInt32(s, 10);
					return true;
				}
				else if (re_16.IsMatch(s))
				{
					value = Convert.ToInt32(s, 16);
					return true;
				}
			}
			catch { }
			return false;
		}
		public static bool toInt32(this string s, int from_base, out int value)
		{
			value = 0;
			try
			{
				// Only base 16 is special; any other from_base parses as decimal, with no pattern
				// check first.
				if (from_base == 16)
				{
					value = Convert.ToInt32(s, 16);
				}
				else
				{
					value = Convert.ToInt32(s, 10);
				}
				return true;
			}
			catch (Exception)
			{
			}
			return false;
		}
		public static bool TryToBytes(this string text, out byte[] bytes)
		{
			return hexstringToBytes(text, out bytes);
		}
		private static bool hexstringToBytes(string text, out byte[] bytes)
		{
			bytes = new byte[0];
			if (string.IsNullOrEmpty(text))
			{
				return false;
			}
			List<byte> byteList = new List<byte>();
			// Digits pair into bytes in order. Separators are skipped without breaking a pair, so
			// "1 2" and "12" both give 0x12. Any other character fails with bytes left empty.
			bool isHighNibble = true;
			int byteValue = 0;
			foreach (char value in text)
			{
				if (('0' <= value) && (value <= '9'))
				{
					byteValue |= value - '0';
				}
				else if (('a' <= value) && (value <= 'f'))
				{
					byteValue |= value - 'a' + 10;
				}
				else if (('A' <= value) && (value <= 'F'))
				{
					byteValue |= value - 'A' + 10;
				}
				else
				{
					if (value == ' ' || value == '\t' || value == ',' || value == '，' || value == '-' || value == '\r' || value == '\n')
					{
						continue;
					}
					return false;
				}
				if (isHighNibble)
				{
					byteValue <<= 4;
					isHighNibble = false;
				}
				else
				{
					byteList.Add((byte)byteValue);
					byteValue = 0;
					isHighNibble = true;
				}
			}
			// An odd final digit becomes a byte of its own: "ABC" gives 0xAB, then 0x0C.
			if (!isHighNibble)
			{
				byteList.Add((byte)(byteValue >> 4));
			}
			bytes = byteList.ToArray();
			return true;
		}
		public static byte[] ToByteArray(this IEnumerable<int> ints)
		{
			List<byte> bytes = new List<byte>();
			foreach (var item in ints)
			{
				// In an unchecked context the cast keeps only the low 8 bits: 256 gives 0 and -1
				// gives 255.
				bytes.Add((byte)item);
			}
			return bytes.ToArray();
		}
	}
}
