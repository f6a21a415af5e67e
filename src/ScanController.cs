using System;
using System.Collections.Generic;
using System.Data;
using System.Threading;
using DatabaseAssessmentTool.DBDom;
using DatabaseAssessmentTool.Issues;
using DatabaseAssessmentTool.Tests;
using Library.Net.Data;

namespace DatabaseAssessmentTool
{
    /// <summary>
    /// Reads a database's schema, sample values and stored procedures on a worker thread, and runs
    /// the checks on what was read. Progress and results reach the form only through the events.
    /// </summary>
    public class ScanController
    {
        public delegate void StatusUpdatedHandler(string msg, int progress);
        public delegate void IssueFoundHandler(IssueBase item);

        public event StatusUpdatedHandler StatusUpdated;
        public event IssueFoundHandler IssueFound;
        public event EventHandler ScanCompleted;

        private DBDatabaseInstance _database;
        private volatile bool _stopRequested;
        private bool _scanFailed;

        public DBDatabaseInstance DatabaseInstance
        {
            get { return _database; }
        }

        /// <summary>
        /// Scans into a copy of the given instance, which holds its connection settings only. The
        /// copy is set before this returns; the scan itself runs on a worker thread.
        /// </summary>
        public void StartScan(DBDatabaseInstance database)
        {
            _database = new DBDatabaseInstance(database);
            _stopRequested = false;
            _scanFailed = false;
            Thread worker = new Thread(Scan);
            worker.IsBackground = true;
            worker.Start();
        }

        /// <summary>
        /// The scan stops before its next step and completes with what was loaded.
        /// </summary>
        public void StopScan()
        {
            _stopRequested = true;
        }

        private void Scan()
        {
            try
            {
                Database data = Database.GetInstance(_database.ConnectionString);
                DataSet schema = new DataSet();
                if (!Read(data, schema, "tables", VersionLoaders.SqlGetTables, "Reading tables", 5) ||
                    !Read(data, schema, "columns", VersionLoaders.SqlGetColumns, "Reading columns", 10) ||
                    !Read(data, schema, "indexes", VersionLoaders.SqlGetIndexes, "Reading indexes", 15) ||
                    !Read(data, schema, "indexColumns", VersionLoaders.SqlGetIndexColumns, "Reading index columns", 20))
                {
                    return;
                }

                // Text and ntext values cannot be grouped, so only the other string types are
                // sampled.
                DataRowCollection columns = schema.Tables["columns"].Rows;
                for (int i = 0; i < columns.Count; i++)
                {
                    DataRow row = columns[i];
                    DBColumnType type = DBColumnType.GetType(row["Type"].ToString(), row.GetIntValue("Size"), row.GetIntValue("Scale"));
                    if (!type.IsStringType || type.TypeName == DBColumnType.DBTypeName.Text || type.TypeName == DBColumnType.DBTypeName.UnicodeText)
                    {
                        continue;
                    }
                    DBColumn column = new DBColumn();
                    column.Name = row["Name"].ToString();
                    column.Table = new DBTable();
                    column.Table.Owner = row["Owner"].ToString();
                    column.Table.Name = row["TableName"].ToString();
                    if (!Read(data, schema, "tableSampleData_" + column, String.Format(VersionLoaders.SqlGetDataSample, column.Name, column.Table.Name),
                        "Sampling " + column, 20 + 60 * i / columns.Count))
                    {
                        return;
                    }
                }

                OnStatusUpdated("Loading the schema", 85);
                _database.Load(schema);

                if (!Read(data, schema, "sprocs", VersionLoaders.SqlGetSprocs, "Reading stored procedures", 90))
                {
                    return;
                }
                foreach (DataRow row in schema.Tables["sprocs"].Rows)
                {
                    DBStoredProcedure sproc = new DBStoredProcedure();
                    sproc.Name = row["Name"].ToString();
                    sproc.Load(row["definition"].ToString(), _database);
                    _database.StoredProcedures.Add(sproc.Name, sproc);
                }
                OnStatusUpdated("Scan complete", 100);
            }
            catch (Exception ex)
            {
                _scanFailed = true;
                OnStatusUpdated("Scan failed: " + ex.Message, 0);
                ExceptionHandler.HandleException("Scan failed: " + _database.Name, ex);
            }
            finally
            {
                if (ScanCompleted != null)
                {
                    ScanCompleted(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Returns false, reading nothing, once a stop has been asked for.
        /// </summary>
        private bool Read(Database data, DataSet schema, string tableName, string sql, string msg, int progress)
        {
            if (_stopRequested)
            {
                OnStatusUpdated("Scan cancelled", progress);
                return false;
            }
            OnStatusUpdated(msg, progress);
            data.Fill(schema, tableName, sql);
            return true;
        }

        /// <summary>
        /// Runs every check of this edition on the scanned database. A failed scan has nothing to
        /// assess, and its error stays in the status.
        /// </summary>
        public void RunTests()
        {
            if (_scanFailed)
            {
                return;
            }
            List<TestBase> tests = new List<TestBase>();
            VersionLoaders.LoadTests(tests, _database, new TestBase.IssueFoundHandler(OnIssueFound));
            for (int i = 0; i < tests.Count; i++)
            {
                OnStatusUpdated(tests[i].Name, 100 * i / tests.Count);
                tests[i].RunTest();
            }
            OnStatusUpdated("Assessment complete", 100);
        }

        private void OnIssueFound(IssueBase item)
        {
            if (IssueFound != null)
            {
                IssueFound(item);
            }
        }

        private void OnStatusUpdated(string msg, int progress)
        {
            if (StatusUpdated != null)
            {
                StatusUpdated(msg, progress);
            }
        }
    }
}
