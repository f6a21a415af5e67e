/*
 * Holds one database's connection settings and the tables and stored procedures read from it. Each
 * setter of Name, Server, IsIntegratedSecurity, UserName and Password rebuilds ConnectionString.
 * Load turns a DataSet with "tables", "columns", "indexes" and "indexColumns" tables, plus
 * optional per-column sample tables, into DBTable, DBColumn and DBIndex objects. Foreign keys
 * resolve in two passes: inline when the target table is already loaded, otherwise after all
 * tables are read. ClearIssues empties issue lists through the whole tree but keeps
 * SprocParseIssue entries on procedures.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data.SqlClient;
using System.Data;
using DatabaseAssessmentTool.Exceptions;
using DatabaseAssessmentTool.Issues;
using DatabaseAssessmentTool.SqlScript;
using Library.Net;
using Library.Net.Data;
using DatabaseAssessmentTool.Properties;

namespace DatabaseAssessmentTool.DBDom
{
    public class DBDatabaseInstance : DBElement
    {
        /// <summary>
        /// Empty by default, so BuildConnectionString leaves out Initial Catalog until a name is
        /// set.
        /// </summary>
        private string _name = String.Empty;
        private DBServer _server;
        private string _connectionString;
        private bool _integratedSecurity = true;
        private string _userName = String.Empty;
        private string _password = String.Empty;
        /// <summary>
        /// Keyed by table name; Load keeps the first table seen for a name.
        /// </summary>
        private Dictionary<string, DBTable> _tables = new Dictionary<string, DBTable>();
        private Dictionary<string, DBStoredProcedure> _sprocs = new Dictionary<string, DBStoredProcedure>();
        private SqlScriptWriter _writer;

        #region Props
        public string Name
        {
            get { return _name; }
            set
            {
                _name = value;
                BuildConnectionString();
            }
        }
        public DBServer Server
        {
            get { return _server; }
            set
            {
                _server = value;
                BuildConnectionString();
            }
        }
        public string ConnectionString
        {
            get { return _connectionString; }
        }
        public bool IsIntegratedSecurity
        {
            get { return _integratedSecurity; }
            set
            {
                _integratedSecurity = value;
                BuildConnectionString();
            }
        }
        public string UserName
        {
            get { return _userName; }
            set
            {
                _userName = value;
                BuildConnectionString();
            }
        }
        public string Password
        {
            get { return _password; }
            set
            {
                _password = value;
                BuildConnectionString();
            }
        }
        public Dictionary<string, DBTable> Tables
        {
            get { return _tables; }
        }
        public Dictionary<string, DBStoredProcedure> StoredProcedures
        {
            get { return _sprocs; }
        }
        public SqlScriptWriter Writer
        {
            get { return _writer; }
            set { _writer = value; }
        }
        #endregion

        /// <summary>
        /// ConnectionString stays null here until one of the connection setters runs.
        /// </summary>
        public DBDatabaseInstance()
        {
            _writer = new SqlScriptWriter(this);
        }

        /// <summary>
        /// Copies only the connection settings; each setter rebuilds the connection string, so the
        /// last one leaves the complete value. Tables and procedures are not copied, and the writer
        /// is new and bound to this copy.
        /// </summary>
        public DBDatabaseInstance(DBDatabaseInstance src)
        {
            IsIntegratedSecurity = src._integratedSecurity;
            Name = src._name;
            Password = src._password;
            Server = src._server;
            UserName = src._userName;
            _writer = new SqlScriptWriter(this);
        }

        /// <summary>
        /// Example: server "srv", name "db", integrated security gives "Data Source=srv;Initial
        /// Catalog=db;Integrated Security=True"; with SQL login it ends "User ID=u; Password=p;"
        /// instead. The server part uses the DBServer object's ToString() result.
        /// </summary>
        private void BuildConnectionString()
        {
            StringBuilder sb = new StringBuilder();
            if (_server != null)
            {
                sb.AppendFormat("Data Source={0};", _server);
            }
            if (!String.IsNullOrEmpty(_name))
            {
                sb.AppendFormat("Initial Catalog={0};", _name);
            }
            if (_integratedSecurity)
            {
                sb.Append("Integrated Security=True");
            }
            else
            {
                sb.AppendFormat("User ID={0}; Password={1};", _userName, _password);
            }
            _connectionString = sb.ToString();
        }

        public override void ClearIssues()
        {
            Issues.Clear();
            foreach (DBTable table in _tables.Values)
            {
                table.ClearIssues();
            }
            foreach (DBStoredProcedure sproc in _sprocs.Values)
            {
                // Walks backwards so RemoveAt does not shift entries that have not yet been
                // checked.
                for (int j = sproc.Issues.Count - 1; j >= 0; j--)
                {
                    // Parse issues survive so they need not be rebuilt; only assessment issues are
                    // removed.
                    if (!(sproc.Issues[j] is SprocParseIssue))
                    {
                        sproc.Issues.RemoveAt(j);
                    }
                }
            }
        }

        public void Load(DataSet data)
        {
            foreach (DataRow row in data.Tables["tables"].Rows)
            {
                DBTable table = new DBTable();
                table.Database = this;
                table.Owner = row["Owner"].ToString();
                table.RowCount = row.GetLongValue("rows");
                table.ID = row.GetLongValue("TableID");
                table.Name = row["TableName"].ToString();
                // On a repeated name the rest of this iteration still fills the new table object,
                // but only the first one stays in the dictionary.
                if (!_tables.ContainsKey(table.Name))
                {
                    _tables.Add(table.Name, table);
                }

                // -1 marks "no primary key"; column IDs are compared against it below, and
                // PrimaryKey is only set when this is replaced.
                int pkID = -1;
                if (!row.IsNull("PKID"))
                {
                    table.PrimaryKey = new DBPrimaryKeyReference();
                    table.PrimaryKey.ID = row.GetLongValue("PKID");
                    table.PrimaryKey.Name = row["PKName"].ToString();
                    table.PrimaryKey.IsClustered = row.GetBoolValue("IsClustered");
                    // colid is parsed as an int; a non-numeric value throws FormatException.
                    pkID = int.Parse(row["colid"].ToString());
                }

                // Picks this table's columns from the "columns" table by TableID.
                DataRow[] columns = data.Tables["columns"].Select("TableID=" + table.ID.ToString());
                foreach (DataRow col in columns)
                {
                    DBColumn column = new DBColumn();
                    column.DataType = DBColumnType.GetType(col["Type"].ToString(), col.GetIntValue("Size"), col.GetIntValue("Scale"));
                    column.IsIdentity = col.GetBoolValue("IsIdentity");
                    column.Name = col["Name"].ToString();
                    column.ID = col.GetLongValue("ColumnID");
                    column.IsNullable = col.GetBoolValue("IsNullable");
                    column.Table = table;
                    table.Columns.Add(column.Name, column);

                    if (column.ID == pkID)
                    {
                        table.PrimaryKey.Column = column;
                    }

                    if (!col.IsNull("FKTable"))
                    {
                        column.ForeignKey = new DBKeyReference();
                        column.ForeignKey.ID = col.GetLongValue("FKTable");
                        column.ForeignKey.Name = col["ForeignKey"].ToString();
                        // The key name is split at its first dot, e.g. "Orders.CustomerID" gives
                        // table "Orders" and column "CustomerID"; a name without a dot makes
                        // Substring throw ArgumentOutOfRangeException.
                        int keyTableIdx = column.ForeignKey.Name.IndexOf('.');
                        string keyTableName = column.ForeignKey.Name.Substring(0, keyTableIdx);
                        string keyColumnName = column.ForeignKey.Name.Substring(keyTableIdx + 1);
                        // Resolves only if the target table was loaded earlier in this loop;
                        // otherwise Column stays null for the second pass below.
                        if (_tables.ContainsKey(keyTableName) && _tables[keyTableName].Columns.ContainsKey(keyColumnName))
                        {
                            column.ForeignKey.Column = _tables[keyTableName].Columns[keyColumnName];
                        }
                        else
                        { //Usually because the table resides in another database
                            column.ForeignKey.Column = null;
                        }
                    }

                    // The sample-data table name is "tableSampleData_" followed by the column's
                    // ToString() result; columns without such a table get no samples.
                    string csKey = string.Format("{0}_{1}", "tableSampleData", column);
                    if (data.Tables.Contains(csKey))
                    {
                        //Load up the sample values
                        foreach (DataRow sampleRow in data.Tables[csKey].Rows)
                        {
                            // Null sample values are skipped; the rest map the value's text to its
                            // "Count".
                            if (!sampleRow.IsNull("Value"))
                            {
                                column.SampleValues.Add(sampleRow["Value"].ToString(), sampleRow.GetLongValue("Count"));
                            }
                        }
                    }
                }

                //Load the indexes
                DataRow[] indexes = data.Tables["indexes"].Select("[TableID]=" + table.ID);
                foreach (DataRow index in indexes)
                {
                    DBIndex dbIndex = new DBIndex();
                    dbIndex.Name = index["IndexName"].ToString();
                    dbIndex.ID = index.GetIntValue("IndexID");
                    dbIndex.IsClustered = index.GetBoolValue("IsClustered");
                    dbIndex.IsUnique = index.GetBoolValue("IsUnique");
                    if (!table.Indexes.ContainsKey(dbIndex.Name)) //This seems to happen when a table resides in another filegroup.  It gets loaded as another index
                    {
                        table.Indexes.Add(dbIndex.Name, dbIndex);
                    }

                    // Index columns are matched on both table ID and index ID.
                    DataRow[] idxColumns = data.Tables["indexColumns"].Select(string.Format("[TableID]={0} AND [IndexID]={1}", table.ID, dbIndex.ID ));
                    foreach (DataRow idxCol in idxColumns)
                    {
                        string colName = idxCol["ColumnName"].ToString();
                        // Throws KeyNotFoundException if the named column was not loaded for this
                        // table, and ArgumentException if the index lists a column twice.
                        dbIndex.Columns.Add(colName, table.Columns[colName]);
                    }
                }
            }

            // Second pass: every table is now loaded, so keys that pointed forward can be
            // resolved.
            foreach (DBTable table in _tables.Values)
            {
                foreach (DBColumn column in table.Columns.Values)
                {
                    if (column.ForeignKey != null && column.ForeignKey.Column == null)
                    {
                        int keyTableIdx = column.ForeignKey.Name.IndexOf('.');
                        string keyTableName = column.ForeignKey.Name.Substring(0, keyTableIdx);
                        string keyColumnName = column.ForeignKey.Name.Substring(keyTableIdx + 1);
                        if (_tables.ContainsKey(keyTableName) && _tables[keyTableName].Columns.ContainsKey(keyColumnName))
                        {
                            column.ForeignKey.Column = _tables[keyTableName].Columns[keyColumnName];
                        }
                        else
                        { //Really should probably not happen, but it's still a valid situation
                            // A key whose target is still missing aborts the whole load.
                            throw new InvalidForeignKeyReferenceException(column.ToString(), column.ForeignKey.Name);
                        }
                    }
                }
            }
        }
    }
}
