/*
 * A table reference node: the resolved table plus an optional alias string, both null until set by
 * whatever builds the node.
 */
using DatabaseAssessmentTool.DBDom;

namespace DatabaseAssessmentTool.DBDom.StoredProcedure
{
  public class TableReferenceExpression : Expression
  {
    private DBTable _reference;
    public DBTable Reference
    {
      get { return _reference; }
      set { _reference = value; }
    }

    private string _alias;
    public string Alias
    {
      get { return _alias; }
      set { _alias = value; }
    }
  }
}
