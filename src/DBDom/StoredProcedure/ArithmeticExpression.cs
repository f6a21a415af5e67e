/*
 * Expression nodes: a binary expression holding its operator as text, and a unary negation with no
 * members of its own.
 */
namespace DatabaseAssessmentTool.DBDom.StoredProcedure
{
  public class ArithmeticExpression : BinaryExpression
  {
    private string _operation;
    public string Operation
    {
      get { return _operation; }
      set { _operation = value; }
    }
  }

  public class NegationExpression : UnaryExpression
  {
  }
}
