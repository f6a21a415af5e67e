namespace DatabaseAssessmentTool.DBDom.StoredProcedure
{
  /// <summary>
  /// SET @variable = Source.
  /// </summary>
  public class AssignmentStatement : Statement
  {
    private string _destination;
    public string Destination
    {
      get { return _destination; }
      set { _destination = value; }
    }

    private Expression _source;
    public Expression Source
    {
      get { return _source; }
      set { _source = value; }
    }
  }

  /// <summary>
  /// A SET option and its value as written, e.g. NOCOUNT and ON.
  /// </summary>
  public class OptionValueStatement : Statement
  {
    private string _option;
    public string Option
    {
      get { return _option; }
      set { _option = value; }
    }

    private string _value;
    public string Value
    {
      get { return _value; }
      set { _value = value; }
    }
  }
}
