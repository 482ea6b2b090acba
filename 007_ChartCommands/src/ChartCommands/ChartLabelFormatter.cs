/*
 * Turns a numeric chart value into label text by running it through a .NET composite format
 * string. Both public FormatLabel overloads end in FormatValue, which first normalises the format
 * so that every unescaped brace group reads "{0:...}". It then formats the number as a date, a
 * time or a plain number depending on valueType. Percent formats get their value scaled down
 * first, and when formatting fails the caller gets the unmodified format string back.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Dundas.Olap;
using Dundas.Olap.Data;
using Dundas.Olap.WebUIControls;

namespace ChartCommands
	{
	/// <summary>
	/// Summary description for Formatting.
	/// </summary>
	class ChartLabelFormatter
		{
        /// <summary>
        /// 按照给定的格式把图表的数值格式化为字符串
        /// </summary>
        /// <param name="chart">图表对象</param>
        /// <param name="value">值</param>
        /// <param name="rounding">需要格式化的数值</param>
        /// <param name="format">数值和字符的转换格式</param>
        /// <param name="valueType">值的类型</param>
        /// <param name="elementType">数据点</param>
        /// <returns>返回的是一个格式化好的字符串</returns>
        public static string FormatLabel(Dundas.Olap.WebUIControls.Chart chart, object value, double rounding, string format, ChartValueTypes valueType, ChartElementType elementType)
			{
			// Forwards with createParameterList set to true; the result depends only on rounding,
			// format and valueType.
			return FormatLabel(chart, value, rounding, format, valueType, elementType, true);
			}

        /// <summary>
        /// 按照给定的格式把图表的数值格式化为字符串
        /// </summary>
        /// <param name="chart">图表对象</param>
        /// <param name="value">值</param>
        /// <param name="rounding">需要格式化的数值</param>
        /// <param name="format">需要格式化的类型</param>
        /// <param name="valueType">值的类型</param>
        /// <param name="elementType">数据点</param>
        /// <param name="createParameterList">未使用</param>
        /// <returns>返回的是一个格式化好的字符串</returns>
        public static string FormatLabel(Dundas.Olap.WebUIControls.Chart chart, object value, double rounding, string format, ChartValueTypes valueType, ChartElementType elementType, bool createParameterList)
			{
			string ret = FormatValue(chart, value, rounding, format, valueType, elementType);
			return ret;
			}

        /// <summary>
        /// 对图表的数据类型进行转换
        /// </summary>
        /// <param name="chart">图表对象</param>
        /// <param name="value">将要被格式化的object对象</param>
        /// <param name="rounding">需要格式化的数值</param>
        /// <param name="inputFormat">字符转换的格式</param>
        /// <param name="valueType">值的类型</param>
        /// <param name="elementType">图表数据点</param>
        /// <returns>返回的是一个格式化好的字符串，转换出错时返回原来的格式</returns>
        private static string FormatValue(Dundas.Olap.WebUIControls.Chart chart, object value, double rounding, string inputFormat, ChartValueTypes valueType, ChartElementType elementType)
			{
			// The original inputFormat is kept apart from format so the numeric branch can return
			// it untouched when both formatting attempts fail.
			string retValue = inputFormat;
			String format = inputFormat;

			// format代表将要转换的字符
			if (format != null && format.Length > 0)
				{
                // 查找第一个{的位置
				int locChar = format.IndexOf('{', 0);

				// A short format such as "N2" has no brace and takes the else branch, becoming
				// "{0:N2}"; "Total {N2}" stays in this loop.
				if (locChar >= 0)
					{
					while (locChar >= 0)
						{	          // 判断字符串在该位置是不是以{0:开头
						// For "Total {N2}" the brace at index 6 is followed by "N2}", so "0:" is
						// inserted, giving "Total {0:N2}". A group already written as "{0:" is
						// left alone.
						if (!format.Substring(locChar).StartsWith("{0:"))
							{
							// 判断字符串转换到locChar-1  的字符是不是\字符 
							if (locChar >= 1 && format.Substring(locChar - 1, 1) == @"\")
								{
								// A brace preceded by a backslash is skipped and the search
								// resumes one character after it.
								locChar = format.IndexOf('{', locChar + 1);
								continue;
								}
								// 在{的后面的一个位置加上  0:字符
							format = format.Insert(locChar + 1, "0:");
							}

						// 查找下一个字符{的位置
						locChar = format.IndexOf('{', locChar + 1);
						}
					}
				else
					{
					// 字符串里面没有{，就把整个字符串放到{0:和}之间
					format = "{0:" + format + "}";
					}
				}


			// 判断是不是时间类型的转换
			if (valueType == ChartValueTypes.DateTime ||
				valueType == ChartValueTypes.Date)
				{
				   // 如果字符串是""，就向字符串中插入{0:d}
				if (format.Length == 0)
					{
					// An empty format falls back to the standard short date pattern; rounding is
					// read as an OLE Automation date number.
					format = "{0:d}";
					}

				// 转换时间类型并且按照一定的格式保存                //将double类型转换为时间类型
				retValue = String.Format(format, DateTime.FromOADate(rounding));
				}
			else if (valueType == ChartValueTypes.Time)
				{
				  // 如果字符串是""，就向字符串中插入{0:t}
				if (format.Length == 0)
					{
					// An empty format falls back to the standard short time pattern.
					format = "{0:t}";
					}
					// 转换时间类型并且按照一定的格式保存                //将double类型转换为时间类型
				retValue = String.Format(format, DateTime.FromOADate(rounding));
				}
			else
				{
				// 设置转换标志位
				bool isError = false;
				bool isPercent = false;

				// 查看是否是P这样的百分比格式
				if (format.Length >= 5 && format.Length <= 7)
					{
					 

					// Only formats of 5 to 7 characters with P at index 3 count here: "{0:P}",
					// "{0:P2}" or "{0:P12}". A longer string such as "Rate {0:P2}" is not caught
					// by this check.
					if (format[3] == 'P' || format[3] == 'p')
						{
						if (format.Length == 7 && Char.IsDigit(format[4]) && Char.IsDigit(format[5]))
							{
							isPercent = true;
							}
						else if (format.Length == 6 && Char.IsDigit(format[4]))
							{
							isPercent = true;
							}
						else if (format.Length == 5)
							{
							isPercent = true;
							}
						}
					}

				// 下面的一个循环是查看是否含有%这样的限制
				if (!isPercent)
					{
					int index = 0;
					// A '%' counts as a custom percent placeholder unless a backslash precedes it;
					// a '%' at index 0 is never counted.
					while ((index = format.IndexOf('%', index)) >= 0)
						{
						if (index > 0 && format[index - 1] != '\\')
							{
							isPercent = true;
							}
						index++;
						}
					}
					// 如果是百分比格式，就将数值除以100
				if (isPercent)
					{
					// Percent formats multiply by 100, so the value is divided first: 45 becomes
					// 0.45 and "{0:P0}" shows it as 45 rather than 4500.
					rounding = rounding / 100;
					}
					// 如果字符串的格式为空白的话，那么就默认是："{0:c}"货币类型的转换
				if (format.Length == 0)
					{
					// No format string.
					format = "{0:c}";
					}


				// Integer-only specifiers such as "{0:X}" throw a FormatException for a double,
				// which sends control to the retry below.
				try
					{
					retValue = String.Format(format, rounding);
					}
				catch (Exception)
					{
					isError = true;
					}

				if (isError)
					{
					// The flag is reset so that only the outcome of the integer attempt decides
					// the fallback.
					isError = false;
					try
						{
						// The cast truncates toward zero: 12.7 becomes 12, and "{0:X}" then yields
						// "C".
						retValue = String.Format(format, (long)rounding);
						}
					catch (Exception)
						{
						isError = true;
						}
					}
					// 如果转换出错了，就保持原来的数据，什么变不转换
				if (isError)
					{
					// We will just treat the Format as a String, and return that
					return inputFormat;
					}
				}

			// Date and time results come from a String.Format with no try block, so their
			// exceptions reach the caller.
			return retValue;
			}
		}
	}
