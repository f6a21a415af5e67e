/*
 * A column reference used for ordering; direction is ascending unless Ascending is cleared.
 */
namespace DatabaseAssessmentTool.DBDom.StoredProcedure
{
  public class SortExpression : ColumnReferenceExpression
  {
    private bool _ascending = true;
    public bool Ascending
    {
      get { return _ascending; }
      set { _ascending = value; }
    }
  }
}
