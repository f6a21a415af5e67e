using System;
using System.Data;

namespace Library.Net.Data
{
	/// <summary>
	/// Typed reads of a row's columns. A null (DBNull), as the catalog queries' outer joins give,
	/// reads as 0 or false.
	/// </summary>
	internal static class DataRowExtensions
	{
		public static long GetLongValue(this DataRow row, string column)
		{
			return row.IsNull(column) ? 0 : Convert.ToInt64(row[column]);
		}

		public static int GetIntValue(this DataRow row, string column)
		{
			return row.IsNull(column) ? 0 : Convert.ToInt32(row[column]);
		}

		public static bool GetBoolValue(this DataRow row, string column)
		{
			return !row.IsNull(column) && Converter.StringToBoolean(row[column].ToString());
		}
	}
}
