using System.Collections.Generic;

namespace DatabaseAssessmentTool.DBDom.StoredProcedure
{
    /// <summary>
    /// Parsed form of a DELETE: the target table and the WHERE conditions, which the list holds in
    /// order.
    /// </summary>
    public class DeleteStatement : Statement
    {

        /// <summary>
        /// Hold the table target for the delete
        /// </summary>
        private TableReferenceExpression _target;

        /// <summary>
        /// Hold the where clause statements
        /// </summary>
        private List<SearchConditionStatement> _whereClause = new List<SearchConditionStatement>();

        public TableReferenceExpression Target
        {
            get { return _target; }
            set { _target = value; }
        }

        /// <summary>
        /// Never null; an empty list means no WHERE conditions.
        /// </summary>
        public List<SearchConditionStatement> WhereClause
        {
            get { return _whereClause; }
        }


    }
}
