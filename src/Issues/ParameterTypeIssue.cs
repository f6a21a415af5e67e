/*
 * Issue for a stored procedure parameter whose type does not match what it is paired with, keeping
 * the parameter and procedure alongside the base description, severity and details.
 */
using DatabaseAssessmentTool.DBDom;

namespace DatabaseAssessmentTool.Issues
{
	public class ParameterTypeIssue : IssueBase
	{
		private DBDom.StoredProcedure.ParameterDeclaration _param;
		private DBDom.DBStoredProcedure _sproc;

		public ParameterTypeIssue(DBDom.StoredProcedure.ParameterDeclaration param, DBDom.DBStoredProcedure sproc, string desc, IssueSeverity sev, string details)
			: base(desc, sev, details)
		{
			this._param = param;
			this._sproc = sproc;
		}
	}
}
