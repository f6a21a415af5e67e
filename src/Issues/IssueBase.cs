using DatabaseAssessmentTool.DBDom;
using DatabaseAssessmentTool.Fixes;

namespace DatabaseAssessmentTool.Issues
{
	/// <summary>
	/// Base class for identifiable issues within a Database Assessment.
	/// </summary>
	public abstract class IssueBase
	{
		//Private Member Data
		private string _description;
		private string _details;
		private IssueSeverity _severity;
		private FixBase _fix = null;
		private DBDatabaseInstance _database = null;

		#region Public Accessors

		/// <summary>
		/// Short description of the issue. This is typically displayed in the GUI display lists and should be stated simply.
		/// </summary>
		public string Description
		{
			get { return _description; }
		}

		/// <summary>
		/// More details about what this issue is.
		/// </summary>
		public string Details
		{
			get { return _details; }
		}

		/// <summary>
		/// How important this the issue is.
		/// </summary>
		public IssueSeverity Severity
		{
			get { return _severity; }
		}

		/// <summary>
		/// If this issue has a solution, this is one way to do the fix.
		/// </summary>
		public FixBase Fix
		{
			get { return _fix; }
			set { _fix = value; }
		}

		/// <summary>
		/// Each issue needs to know the database that it was constructed within. This is normally filled out by the test that reports the issue.
		/// </summary>
		internal DBDatabaseInstance Database
		{
			get { return _database; }
			set { _database = value; }
		}

		#endregion

		#region Constructors


		/// <summary>
		/// Basic costructor.
		/// </summary>
		/// <param name="description"></param>
		/// <param name="severity"></param>
		/// <param name="details"></param>
		public IssueBase(string description, IssueSeverity severity, string details)
		{
			_description = description;
			_severity = severity;
			_details = details;
		}

		#endregion

		#region Public Accessors

		/// <summary>
		/// Returns the description of the issue.
		/// </summary>
		/// <returns>The description of the issue.</returns>
		public override string ToString()
		{
			return _description;
		}

		/// <summary>
		/// Severity of the issue.
		/// </summary>
		public enum IssueSeverity
		{
			None,
			Minor,
			Intermediate,
			Critical
		}

		/// <summary>
		/// Runs the database modification operation implimented by the fix at the time of the call.
		/// </summary>
		/// <returns>True if the operation was a success, otherwise false.</returns>
		public bool ResolveImmediately()
		{
			// Both resolve paths stamp the fix with this issue's database and source just before
			// running it, so a fix needs no setup of its own.
			bool result = false;
			if (_fix != null)
			{
				// Copied here rather than at fix creation because Database is only filled in when
				// a test reports the issue.
				_fix.Database = _database;
				_fix.IssueSource = this;
				result = _fix.Implement();
				// Resolved is set only on success; a failed Implement leaves the fix marked
				// unresolved so it can be tried again.
				if (result)
				{
					_fix.Resolved = true;
				}
			}
			// False when there is no fix, the same as a fix that failed.
			return result;
		}

		/// <summary>
		/// Runs the SQL rendering operation implimented by the fix and adds the result to the fix script.
		/// </summary>
		/// <returns>True if the rendering was a success, otherwise false.</returns>
		public bool Resolve()
		{
			// Same steps as ResolveImmediately, but the fix only renders SQL into the script; the
			// database is not changed here.
			bool result = false;
			if (_fix != null)
			{
				_fix.Database = _database;
				_fix.IssueSource = this;
				result = _fix.RenderScript();
				if (result)
				{
					_fix.Resolved = true;
				}
			}
			return result;
		}
		#endregion
	}

}
