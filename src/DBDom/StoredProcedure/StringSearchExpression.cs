/*
 * A binary string-match node whose Negated flag marks the inverted form.
 */
namespace DatabaseAssessmentTool.DBDom.StoredProcedure
{
  public class StringSearchExpression : BinaryExpression
  {
    private bool _negated;
    public bool Negated
    {
      get { return _negated; }
      set { _negated = value; }
    }
  }
}
