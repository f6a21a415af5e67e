namespace DatabaseAssessmentTool.DBDom.StoredProcedure
{
  /// <summary>
  /// A use of a variable or parameter. Declaration stays null for global @@ names.
  /// </summary>
  public class VariableReferenceExpression : Expression
  {
    private string _name;
    public string Name
    {
      get { return _name; }
      set { _name = value; }
    }

    private VariableDeclaration _declaration;
    public VariableDeclaration Declaration
    {
      get { return _declaration; }
      set { _declaration = value; }
    }
  }
}
