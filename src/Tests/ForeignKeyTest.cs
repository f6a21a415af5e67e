/*
 * Walks every column of every table in DatabaseInstance and, for each foreign key that resolves to
 * a referenced column, raises up to two independent issues: a Critical one with a description-only
 * fix when the data types differ, and an Intermediate one with an AddIndexFix when no index of the
 * table contains the column. Columns whose names end in AppConfig.FixedColumnSuffix are skipped.
 * Each issue is stored on the column and passed to ReportIssue.
 */
using DatabaseAssessmentTool.DBDom;
using DatabaseAssessmentTool.Issues;
using DatabaseAssessmentTool.Fixes;

namespace DatabaseAssessmentTool.Tests
{
    /// <summary>
    /// Checks each resolved foreign key column for a type that differs from the referenced column
    /// and for a missing index.
    /// </summary>
    public class ForeignKeyTest : TestBase
    {
        public override string Name
        {
            get { return "Check foreign key types and indexes"; }
        }

        /// <summary>
        /// A column typed int that references a bigint column and sits in no index yields two
        /// issues, one from each check.
        /// </summary>
        public override void RunTest()
        {
            foreach (DBTable table in DatabaseInstance.Tables.Values)
            {
                foreach (DBColumn column in table.Columns.Values)
                {
                    // Unresolved keys have nothing to compare against and are skipped.
                    if (column.ForeignKey == null || column.ForeignKey.Column == null || column.Name.EndsWith(AppConfig.FixedColumnSuffix))
                        continue;

                    DBColumn referenced = column.ForeignKey.Column;
                    if (column.DataType != referenced.DataType)
                    {
                        ForeignKeyIssue issue = new ForeignKeyIssue(column,
                            string.Format("Foreign key column type ({0}) does not match referenced column {1} type ({2})", column.DataType, referenced, referenced.DataType),
                            IssueBase.IssueSeverity.Critical,
                            "Mismatched types can result in errors or, worse, lost data.");
                        issue.Fix = new DescriptionOnlyFix(string.Format("Change the column type to {0} to match the referenced column {1}.", referenced.DataType, referenced));
                        // The issue is both kept on the column's own issue list and reported
                        // through the test base.
                        column.Issues.Add(issue);
                        ReportIssue(issue);
                    }

                    // Index columns are the table's own column objects, so a reference match is
                    // enough.
                    bool indexed = false;
                    // Any index that contains the column counts, wherever the column sits among
                    // the index's columns and however many others it holds.
                    foreach (DBIndex index in table.Indexes.Values)
                    {
                        if (index.Columns.ContainsValue(column))
                        {
                            indexed = true;
                            break;
                        }
                    }
                    // The type check above does not stop this one, so the same column can carry
                    // both issues.
                    if (!indexed)
                    {
                        ForeignKeyIssue issue = new ForeignKeyIssue(column, "Foreign key column is not indexed.", IssueBase.IssueSeverity.Intermediate,
                            "An index on a foreign key column can increase join and query performance.");
                        issue.Fix = new AddIndexFix(column);
                        column.Issues.Add(issue);
                        ReportIssue(issue);
                    }
                }
            }
        }
    }
}
