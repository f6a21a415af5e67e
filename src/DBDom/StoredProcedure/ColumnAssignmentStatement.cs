/*
 * A statement node that assigns the value of a source expression to a database column; both parts
 * stay null until set.
 */
using DatabaseAssessmentTool.DBDom;

namespace DatabaseAssessmentTool.DBDom.StoredProcedure
{
  public class ColumnAssignmentStatement : Statement
  {
    private DBColumn _column;
    public DBColumn Column
    {
      get { return _column; }
      set { _column = value; }
    }

    private Expression _source;
    public Expression Source
    {
      get { return _source; }
      set { _source = value; }
    }
  }
}
