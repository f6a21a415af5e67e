using System.Collections.Generic;

namespace DatabaseAssessmentTool.DBDom.StoredProcedure
{
    /// <summary>
    /// Abstract statement used to compound boolean expressions
    /// </summary>
    public class SearchConditionStatement : Statement
    {


    }

    /// <summary>
    /// Search condition statement that compounds multiple search conditions
    /// </summary>
    public class CompoundSearchCondition : SearchConditionStatement
    {

        /// <summary>
        /// Holds the list of conditions
        /// </summary>
        private List<SearchConditionStatement> _conditions = new List<SearchConditionStatement>();

        /// <summary>
        /// Never null; nested compound conditions can form a tree of conditions.
        /// </summary>
        public List<SearchConditionStatement> Conditions
        {
            get { return _conditions; }
        }


    }

    /// <summary>
    /// Holds a boolean valued expression
    /// </summary>
    public class SearchConditionPredicate : SearchConditionStatement
    {

        /// <summary>
        /// Holds the boolean valued expression
        /// </summary>
        private Expression _expression;

        /// <summary>
        /// Holds a single boolean-valued expression, typically a SearchConditionExpression.
        /// </summary>
        public Expression Expression
        {
            get { return _expression; }
            set { _expression = value; }
        }


    }






}
