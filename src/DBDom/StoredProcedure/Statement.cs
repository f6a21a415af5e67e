using System.Collections.Generic;

namespace DatabaseAssessmentTool.DBDom.StoredProcedure
{
	/// <summary>
	/// Sql statement representation of an abstract base class.
	/// </summary>
	public abstract class Statement
	{
		private List<Statement> _children = new List<Statement>();
		private Statement _parent = null;

		#region public properties

		/// <summary>
		/// Where this statement is a conglomerate statement (i.e. SELECT) this is a list of the child statements (the arguments of the SELECT) that it contains.
		/// </summary>
		public List<Statement> Children
		{
			get { return _children; }
		}

		/// <summary>
		/// Where this statement is a child of another statement (i.e. an expression) this is a reference to that parent.
		/// </summary>
		public Statement Parent
		{
			get { return _parent; }
			set { _parent = value; }
		}

		#endregion

		/// <summary>
		/// Null children are ignored. A child added to a second parent is not taken out of the
		/// first parent's list.
		/// </summary>
		public void AddChild(Statement child)
		{
			if (child != null)
			{
				// Parent is set before the child is added, so each child in the list points back
				// to this statement.
				child.Parent = this;
				_children.Add(child);
			}
		}
	}
}
