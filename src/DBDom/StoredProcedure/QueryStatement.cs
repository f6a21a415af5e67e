/*
 * Holds the parts of one parsed query statement: scope limit, target table, joins, selected column
 * expressions, WHERE expression, grouping and sort expressions, and three flags. The four lists
 * are created with the object and exposed without setters, so callers add to them in place and
 * never find them null. Scope, Target and Where start null and are assigned directly. All flags
 * start false.
 */
using System.Collections.Generic;

namespace DatabaseAssessmentTool.DBDom.StoredProcedure
{
    public class QueryStatement : Statement
    {
        private ScopeLimitDeclaration _scope;
        private TableReferenceExpression _target;
        private List<JoinClause> _joins = new List<JoinClause>();
        /// <summary>
        /// Selected items are kept as general expressions, not bound columns.
        /// </summary>
        private List<Expression> _columns = new List<Expression>();
        /// <summary>
        /// Holds the whole filter as one expression tree; null when there is no filter.
        /// </summary>
        private Expression _where;
        private List<Expression> _groups = new List<Expression>();
        private List<SortExpression> _orders = new List<SortExpression>();
        private bool _all;
        private bool _distinct;
        private bool _withTies;

        public ScopeLimitDeclaration Scope
        {
            get { return _scope; }
            set { _scope = value; }
        }

        public TableReferenceExpression Target
        {
            get { return _target; }
            set { _target = value; }
        }

        public List<JoinClause> Joins
        {
            get { return _joins; }
        }

        public List<Expression> Columns
        {
            get { return _columns; }
        }

        public List<Expression> Groups
        {
            get { return _groups; }
        }

        public List<SortExpression> Orders
        {
            get { return _orders; }
        }

        public Expression Where
        {
            get { return _where; }
            set { _where = value; }
        }

        public bool All
        {
            get { return _all; }
            set { _all = value; }
        }

        public bool Distinct
        {
            get { return _distinct; }
            set { _distinct = value; }
        }

        public bool WithTies
        {
            get { return _withTies; }
            set { _withTies = value; }
        }
    }
}
