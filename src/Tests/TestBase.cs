using DatabaseAssessmentTool.DBDom;
using DatabaseAssessmentTool.Issues;
using DatabaseAssessmentTool.Fixes;

namespace DatabaseAssessmentTool.Tests
{
	/// <summary>
	/// The base class for any and all database assessment tests.
	/// </summary>
	public abstract class TestBase
	{
		/// <summary>
		/// A delegate to handle the event of an issue being found that represents any class derived from IssueBase.
		/// </summary>
		/// <param name="item">The instance of the issue found.</param>
		public delegate void IssueFoundHandler(IssueBase item);

		/// <summary>
		/// An event to indicate that an issue has been found.
		/// </summary>
		public event IssueFoundHandler IssueFound;

		/// <summary>
		/// Every issue passed to ReportIssue is given this database, so it must be set before
		/// RunTest.
		/// </summary>
		private DBDatabaseInstance _database;

		#region Accessors

		/// <summary>
		/// The name of this test
		/// </summary>
		public abstract string Name
		{
			get;
		}

		/// <summary>
		/// The DBDatabaseInstance which this test will analyze.
		/// </summary>
		public DBDatabaseInstance DatabaseInstance
		{
			get { return _database; }
			set { _database = value; }
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// The main analyze function for the derived class to implement. The derived class runs its test and
		/// uses the IssueFound handler to notify any listeners of issues that it finds. Ultimately this is how the
		/// assessment framework collects the assessment errors.
		/// </summary>
		public abstract void RunTest();

		#endregion

		
		#region Protected Methods

		/// <summary>
		/// This call is used by tests to report on any issues that they find.
		/// </summary>
		/// <param name="item">The IssueBase that the inheritting test (derived from TestBase) has discovered.</param>
		protected void ReportIssue(IssueBase item)
		{
			// The database is set before listeners are told, so a handler that resolves the issue
			// right away has a database to use.
			item.Database = _database;
			// With no listener the issue is still stamped but is reported to no one; it stays only
			// where the test stored it.
			if (IssueFound != null)
			{
				IssueFound(item);
			}
		}
		#endregion
	}
}
