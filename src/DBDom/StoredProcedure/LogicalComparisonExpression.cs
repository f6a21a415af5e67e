/*
 * Boolean nodes: AND and OR are binary expressions under an abstract base that only subclasses can
 * construct, while the existence test wraps the query statement it checks.
 */
namespace DatabaseAssessmentTool.DBDom.StoredProcedure
{
  public abstract class LogicalComparisonExpression : BinaryExpression
  {
    protected LogicalComparisonExpression()
      : base()
    {
    }
  }

  public class LogicalAndExpression : LogicalComparisonExpression
  {
  }

  public class LogicalOrExpression : LogicalComparisonExpression
  {
  }

  public class ExistentialExpression : Expression
  {
    private Statement _query;
    public Statement Query
    {
      get { return _query; }
      set { _query = value; }
    }
  }
}
