namespace DatabaseAssessmentTool.DBDom.StoredProcedure
{
  /// <summary>
  /// A DECLARE'd variable, or the base of a procedure parameter.
  /// </summary>
  public class VariableDeclaration : Statement
  {
    private string _name;
    public string Name
    {
      get { return _name; }
      set { _name = value; }
    }

    private DBColumnType _type;
    public DBColumnType Type
    {
      get { return _type; }
      set { _type = value; }
    }
  }

  /// <summary>
  /// DefaultValue stays null when no literal default is given.
  /// </summary>
  public class ParameterDeclaration : VariableDeclaration
  {
    private LiteralExpression _defaultValue;
    public LiteralExpression DefaultValue
    {
      get { return _defaultValue; }
      set { _defaultValue = value; }
    }

    private bool _isOutput;
    public bool IsOutput
    {
      get { return _isOutput; }
      set { _isOutput = value; }
    }
  }
}
