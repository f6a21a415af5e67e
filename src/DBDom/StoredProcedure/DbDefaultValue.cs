/*
 * Leaf expression types for stored-procedure parsing: NULL and DEFAULT markers with no data, plus
 * literal expressions, of which numeric literals carry a double and string literals carry a
 * string.
 */
namespace DatabaseAssessmentTool.DBDom.StoredProcedure
{
    public class DbNullValue : Expression
    {
    }

    public class DbDefaultValue : Expression
    {
    }

    public class LiteralExpression : Expression
    {
    }

    public class NumericLiteralValue : LiteralExpression
    {
        /// <summary>
        /// Integer and fractional literals share this one double field.
        /// </summary>
        double _value;
        public double Value
        {
            get { return _value; }
            set { _value = value; }
        }
    }

    public class StringLiteralValue : LiteralExpression
    {
        string _value;
        public string Value
        {
            get { return _value; }
            set { _value = value; }
        }
    }

    public class NullEquivalencyExpression : LiteralExpression
    {
    }
}
