/*
 * Nodes that wrap a query statement as an expression; the comparison variant adds no members of
 * its own.
 */
namespace DatabaseAssessmentTool.DBDom.StoredProcedure
{
  public class SubqueryExpression : Expression
  {
    private QueryStatement _queryStatement;
    public QueryStatement QueryStatement
    {
      get { return _queryStatement; }
      set { _queryStatement = value; }
    }
  }

  public class SubqueryComparisonExpression : SubqueryExpression
  {
  }
}
