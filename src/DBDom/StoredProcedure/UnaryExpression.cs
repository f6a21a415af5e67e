/*
 * Declares expression nodes that wrap exactly one child expression; ScopeExpression adds nothing
 * beyond that child, while ColumnAliasExpression also carries an alias string.
 */
namespace DatabaseAssessmentTool.DBDom.StoredProcedure
{
    public abstract class UnaryExpression : Expression
    {

        /// <summary>
        /// Hold the expression to be transformed
        /// </summary>
        private Expression _subExpression;

        /// <summary>
        /// Starts null and nothing here checks that a child was assigned.
        /// </summary>
        public Expression SubExpression
        {
            get { return _subExpression; }
            set { _subExpression = value; }
        }

    }

    public class ScopeExpression : UnaryExpression
    {
    }

    public class ColumnAliasExpression : UnaryExpression
    {
        /// <summary>
        /// Hold a column alias
        /// </summary>
        private string _alias;

        public string Alias
        {
            get { return _alias; }
            set { _alias = value; }
        }


    }




}
