/*
 * Base for fixes that decide whether they apply to an issue and then emit SQL. Generate calls the
 * subclass's Decide until it succeeds, then calls AddScript once. RenderScript writes into the
 * database's shared writer or into a parent's writer. Implement runs the SQL directly through a
 * data-access object built from the connection string, so Database must be set first.
 */
using DatabaseAssessmentTool.Issues;
using DatabaseAssessmentTool.DBDom;
using DatabaseAssessmentTool.SqlScript;

namespace DatabaseAssessmentTool.Fixes
{
    public abstract class FixBase
    {
        bool _resolved = false;
        IssueBase _source;
        FixBase _parent;

        DBDatabaseInstance _database;
        SqlScriptWriter _writer;

        /// <summary>
        /// _decided latches once Decide returns true, and _scripted latches once AddScript has run,
        /// so later calls emit nothing more.
        /// </summary>
        bool _decided;
        bool _scripted;

        public bool Resolved
        {
            get { return _resolved; }
            set { _resolved = value; }
        }

        public IssueBase IssueSource
        {
            get { return _source; }
            set { _source = value; }
        }

        public FixBase Parent
        {
            get { return _parent; }
            set { _parent = value; }
        }

        internal DBDatabaseInstance Database
        {
            get { return _database; }
            set 
            { 
                _database = value;
                if (_database != null)
                {
                    _writer = _database.Writer;
                }
            }
        }

        private bool Generate()
        {
            if (!_scripted)
            {
                if (!_decided)
                {
                    // A false result leaves _decided unset, so the next call asks again.
                    if (Decide())
                    {
                        _decided = true;
                    }
                }
                if (_decided)
                {
                    AddScript(_writer);
                    _scripted = true;
                }
            }
            return _scripted;
        }

        protected abstract bool Decide();

        protected abstract void AddScript(SqlScriptWriter writer);

        public abstract string FixDescription
        {
            get;
        }

        /// <summary>
        /// Forces the decision, renders into a private writer, even when already scripted or given
        /// a parent, then runs each script line as its own statement.
        /// </summary>
        public virtual bool Implement()
        {
            // Keeps the real decision to restore later, and clears _scripted so AddScript runs
            // again.
            bool decidedState = _decided;
            _decided = true;
            _scripted = false;
            _writer = new SqlScriptWriter(_database);
            var data = GetDataAccess();
            bool scripted = Generate();

            if (scripted)
            {
                // Splitting on each newline character turns "a\r\nb" into "a", "", "b"; the empty
                // entries are skipped below.
                var allSql = _writer.ToString().Split(System.Environment.NewLine.ToCharArray());

                foreach (var sql in allSql)
                {
                    var cSql = sql.Trim();
                    // Comment lines and GO batch separators are skipped in any letter case.
                    if (!string.IsNullOrEmpty(cSql) && !cSql.StartsWith("--") && !cSql.ToUpper().Equals("GO") )
                    {
                        data.ExecuteSql(cSql);
                    }
                }
                _writer = _database.Writer;
                _decided = decidedState;
            }

            return scripted;
        }

        internal bool RenderScript()
        {
            var oldWriter = _writer;
            var oldDecidedState = _decided;

            // A child borrows its parent's writer and decision for this call only, so it scripts
            // only once the parent is decided; _scripted is not restored.
            if (_parent != null)
            {
                _writer = _parent._writer;
                _decided = _parent._decided;
            }

            bool scripted = Generate();

            if (_parent != null)
            {
                _writer = oldWriter;
                _decided = oldDecidedState;
            }

            return scripted;
        }

        protected Library.Net.Data.Database GetDataAccess()
        {
            return Library.Net.Data.Database.GetInstance(_database.ConnectionString);
        }

    }
}
