using System.Collections.Generic;

namespace DatabaseAssessmentTool.DBDom
{
	/// <summary>
	/// Instants of this abstract object can reference select database objects (types detailed below) using the type helpers offer by this api.
	/// A database element is any object, table, column, etc. that makes up a database that has been analyzed. It also provides a mechanism for 
	/// all the elements to be relational.
	/// </summary>
	public abstract class DBElement
	{
		/// <summary>
		/// Tests add issues here directly, as well as reporting them through their event.
		/// </summary>
		private List<Issues.IssueBase> _issues = new List<Issues.IssueBase>();
		private List<DBElement> _references = new List<DBElement>();
		private object _tag;


		public List<Issues.IssueBase> Issues
		{
			get { return _issues; }
		}

		public List<DBElement> References
		{
			get { return _references; }
		}

		/// <summary>
		/// The tag property is a way to associate a freeform object with any DBElement instance.
		/// </summary>
		public object Tag
		{
			get { return _tag; }
			set { _tag = value; }
		}

		/// <summary>
		/// Only the issue list is cleared; references and tag are kept.
		/// </summary>
		public virtual void ClearIssues()
		{
			_issues.Clear();
		}
	}
}
