/*
 * Escapes values before they are concatenated into SQL text, with one helper per kind of literal
 * position; each helper returns null for null input.
 */
using System;
using System.Globalization;

namespace COM.CYVEVEX.DB
{
	/// <summary>
	/// 拼接SQL语句时对取值的处理
	/// </summary>
	internal static class SqlSafe
	{
		/// <summary>
		/// 用于单引号字符串中的取值
		/// </summary>
		public static string Quote(string value)
		{
			if(value==null)
			{
				return null;
			}
			// Doubles each single quote: O'Brien becomes O''Brien.
			return value.Replace("'","''");
		}

		/// <summary>
		/// 用于数字位置的取值
		/// </summary>
		public static string Number(string value)
		{
			if(value==null)
			{
				return null;
			}
			long number;
			// " 42 " gives "42"; "abc", "1.5" or a value outside the long range give "0".
			if(long.TryParse(value.Trim(),NumberStyles.Integer,CultureInfo.InvariantCulture,out number))
			{
				return number.ToString(CultureInfo.InvariantCulture);
			}
			return "0";
		}

		/// <summary>
		/// 用于 #...# 日期中的取值
		/// </summary>
		public static string DateText(string value)
		{
			if(value==null)
			{
				return null;
			}
			// Removes both # and ' from the value.
			return value.Replace("#","").Replace("'","");
		}
	}
}
