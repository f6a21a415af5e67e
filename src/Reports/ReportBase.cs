using DatabaseAssessmentTool.DBDom;

namespace DatabaseAssessmentTool.Reports
{
	/// <summary>
	/// A report written from an assessed database.
	/// </summary>
	abstract class ReportBase
	{
		public abstract void Generate(DBDatabaseInstance database);
	}
}
