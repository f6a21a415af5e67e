/*
 * Records an issue against one table, fixed at construction; description, severity and details go
 * to IssueBase.
 */
using DatabaseAssessmentTool.DBDom;

namespace DatabaseAssessmentTool.Issues
{
    public class TableDefinitionIssue : IssueBase
    {
        private DBTable _table;

        public DBTable Table
        {
            get { return _table; }
        }

        public TableDefinitionIssue(DBTable table, string desc, IssueBase.IssueSeverity severity, string details)
            : base(desc, severity, details)
        {
            _table = table;
        }
    }
}
