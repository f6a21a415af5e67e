namespace DatabaseAssessmentTool.DBDom.StoredProcedure
{
    public abstract class Expression : Statement
    {
    }


    /// <summary>
    /// Both operands may be null until the parser sets them.
    /// </summary>
    public abstract class BinaryExpression : Expression
    {

        /// <summary>
        /// Hold the left expression
        /// </summary>
        private Expression _left;

        /// <summary>
        /// Hold the right expression
        /// </summary>
        private Expression _right;

        public Expression Left
        {
            get { return _left; }
            set { _left = value; }
        }

        public Expression Right
        {
            get { return _right; }
            set { _right = value; }
        }
    }

    /// <summary>
    /// Operator holds the comparison or logical operator text exactly as parsed between Left and
    /// Right.
    /// </summary>
    public class SearchConditionExpression : BinaryExpression
    {
        /// <summary>
        /// Holds the _operator for this expressyion
        /// </summary>
        private string _operator;

        public string Operator
        {
            get { return _operator; }
            set { _operator = value; }
        }

    }


}
