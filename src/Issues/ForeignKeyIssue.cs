/*
 * A column-definition issue that can also hold a linked StrongTypeIssue, which only code in the
 * same assembly can set; the constructor passes everything to the base.
 */
using DatabaseAssessmentTool.DBDom;

namespace DatabaseAssessmentTool.Issues
{
	public class ForeignKeyIssue : ColumnDefinitionIssue
	{
		private StrongTypeIssue _typeIssue;
		internal StrongTypeIssue TypeIssue { get { return _typeIssue; } set { _typeIssue = value; } }

		public ForeignKeyIssue(DBColumn colRef, string desc, IssueSeverity severity, string details)
			: base(colRef, desc, severity, details)
		{ }
	}
}
