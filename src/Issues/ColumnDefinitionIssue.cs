/*
 * Ties an issue to the one DBColumn it concerns and passes description, severity and details
 * unchanged to IssueBase; StrongTypeIssue adds a list of typing suggestions.
 */
using System.Collections.Generic;

using DatabaseAssessmentTool.DBDom;

namespace DatabaseAssessmentTool.Issues
{
#pragma warning disable 1591
	/// <summary>
	/// Used in any issue reference a single column of a db table.
	/// </summary>
	public class ColumnDefinitionIssue : IssueBase
	{
		/// <summary>
		/// Set only in the constructor, so the issue keeps the same column for its lifetime.
		/// </summary>
		private DBColumn _reference;

		public DBColumn Reference 
		{
			get { return _reference; }
		}

		public ColumnDefinitionIssue(DBColumn colRef, string desc, IssueSeverity severity, string details) : base(desc, severity, details)
		{
			_reference = colRef;
		}
	}

	public class StrongTypeIssue : ColumnDefinitionIssue
	{
		/// <summary>
		/// Starts as an empty list, so callers can add suggestions at once; the setter replaces the
		/// whole list.
		/// </summary>
		private List<Tests.StrongTypingTest.StrongTypeSuggestion> _suggestions = new List<Tests.StrongTypingTest.StrongTypeSuggestion>();

		public List<Tests.StrongTypingTest.StrongTypeSuggestion> Suggestions
		{
			get { return _suggestions; }
			set { _suggestions = value; }
		}

		public StrongTypeIssue(DBColumn column, string desc, IssueSeverity severity, string details)
			: base(column, desc, severity, details)
		{
		}
	}
#pragma warning restore 1591
}
