namespace DatabaseAssessmentTool.DBDom.StoredProcedure
{
	/// <summary>
	/// Reprisents a SQL join clause. Includes table and left/right/inner expression. If the table or on enumntiats are null then this instance is a cross join. Stores sub-joins as children.
	/// </summary>
	public class JoinClause : Statement
	{
		/// <summary>
		/// Both flags default to true, so a new join with neither flag set reads as inner.
		/// </summary>
		private bool _isRight = true;
		private bool _isInner = true;

		/// <summary>
		/// Table and On are left null until set, and the class summary treats a null table or
		/// condition as a cross join.
		/// </summary>
		private TableReferenceExpression _table;
		private Expression _on;

		#region public properties

		/// <summary>
		/// If false then this join is a left join, true for right join.
		/// </summary>
		public bool IsRight
		{
			get { return _isRight; }
			set { _isRight = value; }
		}

		/// <summary>
		/// If true then this join is an inner join, otherwise this join is an outer join.
		/// </summary>
		public bool IsInner
		{
			get { return _isInner; }
			set { _isInner = value; }
		}

		/// <summary>
		/// The table in which this join is referening
		/// </summary>
		public TableReferenceExpression Table
		{
			get { return _table; }
			set { _table = value; }
		}

		/// <summary>
		/// The expression involved in how this join should operate on two tables - on what conditions to join the tables.
		/// </summary>
		public Expression On
		{
			get { return _on; }
			set { _on = value; }
		}

		#endregion
	}
}
