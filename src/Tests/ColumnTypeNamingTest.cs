/*
 * Checks column names against per-type naming rules and proposes new names. RunTest walks every
 * column of every table and records a minor ColumnDefinitionIssue, with a RenameColumnFix to the
 * suggested name, for each column that CheckColumn flags. StrongTypeConversionFix also calls
 * CheckColumn for a type the column does not yet have, which is why the type is passed separately.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

using DatabaseAssessmentTool.Fixes;
using DatabaseAssessmentTool.Issues;
using DatabaseAssessmentTool.DBDom;

namespace DatabaseAssessmentTool.Tests
{
    public class ColumnTypeNamingTest : TestBase
    {
        public override string Name
        {
            get { return "Column names with respect to their type."; }
        }

        /// <summary>
        /// Only Boolean and DateTime have rules, so columns of any other type are never flagged.
        /// </summary>
        Dictionary<DBColumnType.DBTypeName, NamingTest> _typeTests = new Dictionary<DBColumnType.DBTypeName, NamingTest>();

        public ColumnTypeNamingTest()
        {
            // The match is case-sensitive. For example, Active fails \A(Is|Has) and becomes
            // IsActive, and isActive also fails.
            _typeTests.Add(DBColumnType.DBTypeName.Boolean, new NamingTest(@"\A(Is|Has)", "Is{0}", "Boolean column does not start with \"Is\" or \"Has\"."));
            // For example, Created fails the end-anchored pattern and becomes CreatedDate, while
            // CreatedOn passes.
            _typeTests.Add(DBColumnType.DBTypeName.DateTime, new NamingTest(@"(Date|Time|On|DT)\Z", "{0}Date", "Date column does not end with \"Date\" or \"Time\"."));
        }

        public override void RunTest()
        {
            string newName;

            foreach (DBTable table in DatabaseInstance.Tables.Values)
            {
                foreach (DBColumn column in table.Columns.Values)
                {
                    newName = CheckColumn(column, column.DataType );
                    if (!string.IsNullOrEmpty(newName))
                    {
                        // This rule lookup cannot miss, because CheckColumn returns a name only
                        // when the column's type has a rule.
                        ColumnDefinitionIssue issue = new ColumnDefinitionIssue(column, _typeTests[column.DataType.TypeName].Description, IssueBase.IssueSeverity.Minor, "Naming standards makes it easier to understand the type and purpose behind the columns.");
                        issue.Fix = new RenameColumnFix(column, newName);
                        column.Issues.Add(issue);
                        ReportIssue(issue);
                    }
                }
            }
        }

        internal string CheckColumn(DBColumn column, DBColumnType dbtype)
        {
            string newName = string.Empty;

            // All three checks must hold, and names ending in FixedColumnSuffix, which are columns
            // moved aside by a type conversion, are never flagged.
            if ( !column.Name.EndsWith( AppConfig.FixedColumnSuffix ) && _typeTests.ContainsKey(dbtype.TypeName) && !_typeTests[dbtype.TypeName].Test.IsMatch(column.Name))
            {
                newName = string.Format(_typeTests[dbtype.TypeName].Suggestion, column.Name);
            }
            return newName;
        }

        private class NamingTest
        {
            public Regex Test;
            public string Suggestion;
            public string Description;

            public NamingTest(string test, string sug, string desc)
            {
                Test = new Regex(test);
                Suggestion = sug;
                Description = desc;
            }
        }
    }
}
