/*
 * Expression nodes that refer to columns: one named column with its source text and resolved
 * column, all columns of one table, or all columns with no table named. They share an abstract
 * base whose protected constructor means only subclasses can create it.
 */
using DatabaseAssessmentTool.DBDom;

namespace DatabaseAssessmentTool.DBDom.StoredProcedure
{
  public abstract class ColumnTypeReferenceExpression : Expression
  {
    protected ColumnTypeReferenceExpression()
      : base()
    {
    }
  }

  public class ColumnReferenceExpression : ColumnTypeReferenceExpression
  {
    private string _source;
    public string Source
    {
      get { return _source; }
      set { _source = value; }
    }

    private DBColumn _reference;
    public DBColumn Reference
    {
      get { return _reference; }
      set { _reference = value; }
    }
  }

  public class TableColumnsReferenceExpression : ColumnTypeReferenceExpression
  {
    private DBTable _reference;
    public DBTable Reference
    {
      get { return _reference; }
      set { _reference = value; }
    }
  }

  public class AllColumnsReferenceExpression : ColumnTypeReferenceExpression
  {
  }
}
