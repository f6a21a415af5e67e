/*
 * Records an issue tying a start table to an end table; both are fixed at construction, and
 * description, severity and details go to IssueBase.
 */
using DatabaseAssessmentTool.DBDom;

namespace DatabaseAssessmentTool.Issues
{
    public class ForeignKeyLoopIssue : IssueBase
    {
        private DBTable _startTable, _endTable;

        public DBTable StartTable
        {
            get { return _startTable; }
        }
        public DBTable EndTable
        {
            get { return _endTable; }
        }

        /// <summary>
        /// Start and end tables are read-only; only this constructor sets them.
        /// </summary>
        public ForeignKeyLoopIssue(DBTable start, DBTable end, string desc, IssueBase.IssueSeverity sev, string details)
            : base(desc,sev,details)
        {
            _startTable = start;
            _endTable = end;
        }
    }
}
