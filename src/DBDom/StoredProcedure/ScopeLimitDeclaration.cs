namespace DatabaseAssessmentTool.DBDom.StoredProcedure
{
  /// <summary>
  /// The TOP of a query: a row count, or a percentage when Percent is set.
  /// </summary>
  public class ScopeLimitDeclaration
  {
    private int _value;
    public int Value
    {
      get { return _value; }
      set { _value = value; }
    }

    private bool _percent;
    public bool Percent
    {
      get { return _percent; }
      set { _percent = value; }
    }
  }
}
