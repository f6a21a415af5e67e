using System;
using System.Text;
using DatabaseAssessmentTool.DBDom;

namespace DatabaseAssessmentTool.SqlScript
{
    /// <summary>
    /// Collects the fix script of one database: the actions, then the clean-up that may only run
    /// after the actions succeeded.
    /// </summary>
    public class SqlScriptWriter
    {
        private DBDatabaseInstance _database;
        private StringBuilder _actions = new StringBuilder();
        private StringBuilder _cleanUp = new StringBuilder();

        public SqlScriptWriter(DBDatabaseInstance database)
        {
            _database = database;
        }

        public StringBuilder Actions
        {
            get { return _actions; }
        }

        public StringBuilder CleanUp
        {
            get { return _cleanUp; }
        }

        /// <summary>
        /// The clean-up starts on a line of its own, even when the last action did not end its line.
        /// </summary>
        public override string ToString()
        {
            return _actions.ToString() + Environment.NewLine + _cleanUp.ToString();
        }
    }
}
