/*
 * Column-definition issue that also carries the enumeration suggestions produced by the enum-types
 * test.
 */
using System.Collections.Generic;
using System.Data.SqlClient;
using DatabaseAssessmentTool.DBDom;
using DatabaseAssessmentTool.Fixes;
using DatabaseAssessmentTool.Tests;

namespace DatabaseAssessmentTool.Issues
{
	public class EnumTypeIssue : ColumnDefinitionIssue
    {
        /// <summary>
        /// Starts empty, so it can be iterated without a null check unless the setter assigns null.
        /// </summary>
        private List<EnumTypesTest.EnumerationSuggestion> _suggestions = new List<EnumTypesTest.EnumerationSuggestion>();
        public List<EnumTypesTest.EnumerationSuggestion> Suggestions
        {
            get { return _suggestions; }
            set { _suggestions = value; }
        }
        public EnumTypeIssue(DBColumn column, string desc, IssueBase.IssueSeverity severity, string details) : base(column, desc, severity, details){}
    }
}
