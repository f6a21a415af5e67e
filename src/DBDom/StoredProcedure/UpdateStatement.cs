using System.Collections.Generic;

namespace DatabaseAssessmentTool.DBDom.StoredProcedure
{
    /// <summary>
    /// Parsed form of an UPDATE: the target table, an optional source table, the column assignments
    /// and the WHERE conditions.
    /// </summary>
    public class UpdateStatement : Statement
    {
        /// <summary>
        /// Hold the table target for the update
        /// </summary>
        private TableReferenceExpression _target;

        /// <summary>
        /// Hold the table source for the update
        /// </summary>
        private TableReferenceExpression _source;

        /// <summary>
        /// Holds the update assignments to be made
        /// </summary>
        private List<ColumnAssignmentStatement> _assignments = new List<ColumnAssignmentStatement>();

        /// <summary>
        /// Hold the where clause statements
        /// </summary>
        private List<SearchConditionStatement> _whereClause = new List<SearchConditionStatement>();


        public TableReferenceExpression Target
        {
            get { return _target; }
            set { _target = value; }
        }

        public TableReferenceExpression Source
        {
            get { return _source; }
            set { _source = value; }
        }

        /// <summary>
        /// The list is created with the object and is never null; callers add assignments to it
        /// directly.
        /// </summary>
        public List<ColumnAssignmentStatement> Assignments
        {
            get { return _assignments; }
        }

        public List<SearchConditionStatement> WhereClause
        {
            get { return _whereClause; }
        }

    }
}
