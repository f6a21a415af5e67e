using System.Data;
using System.Data.SqlClient;

namespace Library.Net.Data
{
	/// <summary>
	/// Data access for one connection string. Each call opens its own connection and closes it
	/// before returning.
	/// </summary>
	public class Database
	{
		private string _connectionString;

		private Database(string connectionString)
		{
			_connectionString = connectionString;
		}

		public static Database GetInstance(string connectionString)
		{
			return new Database(connectionString);
		}

		/// <summary>
		/// Runs one statement and returns the number of rows it affected.
		/// </summary>
		public int ExecuteSql(string sql)
		{
			using (SqlConnection connection = new SqlConnection(_connectionString))
			using (SqlCommand command = new SqlCommand(sql, connection))
			{
				connection.Open();
				return command.ExecuteNonQuery();
			}
		}

		/// <summary>
		/// Runs a query into a new table of that name in the data set.
		/// </summary>
		public void Fill(DataSet data, string tableName, string sql)
		{
			using (SqlDataAdapter adapter = new SqlDataAdapter(sql, _connectionString))
			{
				adapter.Fill(data, tableName);
			}
		}
	}
}
