using System.Collections.Generic;

namespace DatabaseAssessmentTool.DBDom.StoredProcedure
{
  /// <summary>
  /// A BEGIN ... END block; the list starts empty and is filled in place.
  /// </summary>
  public class CompoundStatement : Statement
  {
    private List<Statement> _statements = new List<Statement>();
    public List<Statement> Statements
    {
      get { return _statements; }
    }
  }
}
