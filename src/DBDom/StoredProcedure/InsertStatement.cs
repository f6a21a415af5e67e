using System.Collections.Generic;
using DatabaseAssessmentTool.DBDom;

namespace DatabaseAssessmentTool.DBDom.StoredProcedure
{
    /// <summary>
    /// Parsed form of an INSERT: the target, its column list, and either one row of Values or a
    /// Source query.
    /// </summary>
    public class InsertStatement : Statement
    {
        private TableReferenceExpression _target;
        private List<DBColumn> _columns = new List<DBColumn>();
        private List<Expression> _values = new List<Expression>();
        private QueryStatement _source;

        public TableReferenceExpression Target
        {
            get { return _target; }
            set { _target = value; }
        }

        public List<DBColumn> Columns
        {
            get { return _columns; }
        }

        public List<Expression> Values
        {
            get { return _values; }
        }

        public QueryStatement Source
        {
            get { return _source; }
            set { _source = value; }
        }
    }
}
