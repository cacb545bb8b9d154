/*
 * Converts byte arrays to unsigned integers in either byte order, and to space-separated hex text.
 * The array is indexed directly, with no range checks.
 */
using System;
using System.Text;
namespace Beldebex.Extention.Classes
{
	public static class BitConverterEx
	{
		/// <summary>
		/// 字节数组转换为无符号短整形[2字节整数]
		/// </summary>
		/// <param name="value">需要转换的原始字节数组</param>
		/// <returns>无符号短整形</returns>
		public static ushort ToUInt16(byte[] value, int startIndex, bool isBigEndian = false)
		{
			// Big endian takes the first byte as the high byte: {0x12, 0x34} gives 0x1234, while
			// the default little-endian branch gives 0x3412.
			if (isBigEndian)
			{
				return (ushort)(((value[startIndex]) << 8) | (value[startIndex + 1]));
			}
			else
			{
				return (ushort)((value[startIndex + 1] << 8) | (value[startIndex]));
			}
		}
		/// <summary>
		/// 字节数组转换为无符号整型[4字节整数]
		/// </summary>
		/// <param name="value">需要转换的原始字节数组</param>
		/// <returns>无符号整型</returns>
		public static uint ToUInt32(byte[] value, int startIndex, bool isBigEndian = false)
		{
			if (isBigEndian)
			{
				// The same rule over four bytes: {0x01,0x02,0x03,0x04} gives 0x01020304 here and
				// 0x04030201 in the little-endian branch.
				return (uint)((value[startIndex] << 24) | (value[startIndex + 1] << 16) | (value[startIndex + 2] << 8) | (value[startIndex + 3]));
			}
			else
			{
				return (uint)((value[startIndex + 3] << 24) | (value[startIndex + 2] << 16) | (value[startIndex + 1] << 8) | (value[startIndex]));
			}
		}
		/// <summary>
		/// 字节数组转字符串16进制格式
		/// </summary>
		public static string ToString(byte[] value, int start_index = 0, int length = -1)
		{
			if (value == null)
			{
				return string.Empty;
			}
			StringBuilder line = new StringBuilder();
			// A negative length means the rest of the array from start_index.
			int len = length < 0 ? value.Length - start_index : length;
			// len now holds the end index, so start_index 2 with length 3 reads indexes 2, 3 and
			// 4.
			len += start_index;
			for (int i = start_index; i < len; i++)
			{
				line.AppendFormat("{0:X02} ", value[i]);
			}
			// Drops the trailing separator, so {0x0A, 0xFF} yields "0A FF"; an empty range yields
			// an empty string.
			return line.ToString().TrimEnd(' ');
		}
	}
}
