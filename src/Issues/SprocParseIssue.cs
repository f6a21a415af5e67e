using DatabaseAssessmentTool.Issues;
using DatabaseAssessmentTool.DBDom;

namespace DatabaseAssessmentTool.Issues
{
    /// <summary>
    /// Reports a stored procedure that could not be parsed, along with the detail text of the
    /// failure.
    /// </summary>
    public class SprocParseIssue : IssueBase
    {
        /// <summary>
        /// Identifies the stored procedure containing the issue
        /// </summary>
        private DBStoredProcedure _sproc;

        public DBStoredProcedure Sproc
        {
            get { return _sproc; }
        }

	/// <summary>
	/// Initializes an instance of the SprocParseIssue
	/// </summary>
	/// <param name="sproc">The database sproc containing the issue</param>
	/// <param name="desc">Text describing the issue</param>
	/// <param name="detail">Detailed error output</param>
	/// <param name="severity"></param>
	public SprocParseIssue(DBStoredProcedure sproc, string desc, string detail, IssueSeverity severity)
	  : base(desc,severity,detail)
	{
	    // The procedure has no setter; it is fixed when the issue is created.
	    _sproc = sproc;
	}

    }
}
