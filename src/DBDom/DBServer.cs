using System;
using System.Collections.Generic;

namespace DatabaseAssessmentTool.DBDom
{
    /// <summary>
    /// A server as the user named it, "server" or "server\instance", with the databases read
    /// from it.
    /// </summary>
    public class DBServer : DBElement
    {
        private string _dataSource;
        private string _serverName;
        private string _instanceName = String.Empty;
        private List<DBDatabaseInstance> _databases = new List<DBDatabaseInstance>();

        public DBServer(string dataSource)
        {
            _dataSource = dataSource;
            _serverName = dataSource;
            int slash = dataSource.IndexOf('\\');
            if (slash > -1)
            {
                _serverName = dataSource.Substring(0, slash);
                _instanceName = dataSource.Substring(slash + 1);
            }
        }

        public List<DBDatabaseInstance> Databases
        {
            get { return _databases; }
        }

        public string ServerName
        {
            get { return _serverName; }
        }

        public string InstanceName
        {
            get { return _instanceName; }
        }

        /// <summary>
        /// The data source as the user typed it.
        /// </summary>
        public override string ToString()
        {
            return _dataSource;
        }
    }
}
