namespace DatabaseAssessmentTool.DBDom.StoredProcedure
{
  /// <summary>
  /// IF Test IfTrue [ELSE IfFalse]; IfFalse stays null without an ELSE.
  /// </summary>
  public class ConditionalStatement : Statement
  {
    private Expression _test;
    public Expression Test
    {
      get { return _test; }
      set { _test = value; }
    }

    private Statement _ifTrue;
    public Statement IfTrue
    {
      get { return _ifTrue; }
      set { _ifTrue = value; }
    }

    private Statement _ifFalse;
    public Statement IfFalse
    {
      get { return _ifFalse; }
      set { _ifFalse = value; }
    }
  }
}
