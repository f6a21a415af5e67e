using System.Collections.Generic;

using DatabaseAssessmentTool.DBDom;
using DatabaseAssessmentTool.Issues;

namespace DatabaseAssessmentTool.Tests
{
    /// <summary>
    /// Follows foreign keys from each table and reports every table whose key leads back to the
    /// table the walk started from.
    /// </summary>
    public class ForeignKeyLoopTest : TestBase
    {
        public override string Name
        {
            get { return "Check for foreign key loops"; }
        }

        public override void RunTest()
        {
            foreach (DBTable start in DatabaseInstance.Tables.Values)
            {
                Walk(start, start, new List<DBTable>());
            }
        }

        /// <summary>
        /// Depth-first walk; each table is entered once per start table, so a loop is reported at
        /// most once per (start, end) pair. Tables are compared by reference, which needs no
        /// database or server to be set.
        /// </summary>
        private void Walk(DBTable start, DBTable table, List<DBTable> visited)
        {
            visited.Add(table);
            bool reported = false;

            foreach (DBColumn column in table.Columns.Values)
            {
                if (column.ForeignKey == null || column.ForeignKey.Column == null || column.ForeignKey.Column.Table == null || column.Name.EndsWith(AppConfig.FixedColumnSuffix))
                    continue;

                DBTable next = column.ForeignKey.Column.Table;
                if (ReferenceEquals(next, start))
                {
                    if (!reported)
                    {
                        reported = true;
                        string desc = ReferenceEquals(table, start)
                            ? "Table has a foreign key to itself."
                            : string.Format("Foreign keys loop back to this table from {0}.", table);
                        ForeignKeyLoopIssue issue = new ForeignKeyLoopIssue(start, table, desc, IssueBase.IssueSeverity.Intermediate,
                            "Circular references make it difficult to insert or delete records, because each record depends on another in the loop.");
                        start.Issues.Add(issue);
                        ReportIssue(issue);
                    }
                }
                else if (!visited.Exists(t => ReferenceEquals(t, next)))
                {
                    Walk(start, next, visited);
                }
            }
        }
    }
}
