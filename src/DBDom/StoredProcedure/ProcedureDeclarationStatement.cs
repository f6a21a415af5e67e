/*
 * A procedure declaration node: a name fixed at construction, with parameter declarations and body
 * statements held in lists that callers fill through the getters.
 */
using System.Collections.Generic;

namespace DatabaseAssessmentTool.DBDom.StoredProcedure
{
  public class ProcedureDeclarationStatement : Statement
  {
    private string _name;
    public string Name
    {
      get { return _name; }
    }

    private List<ParameterDeclaration> _variables = new List<ParameterDeclaration>();
    public List<ParameterDeclaration> Variables
    {
      get { return _variables; }
    }

    private List<Statement> _statements = new List<Statement>();
    public List<Statement> Statements
    {
      get { return _statements; }
    }

    public ProcedureDeclarationStatement(string name)
    {
      _name = name;
    }

    /// <summary>
    /// Returns only the name, so lists and debug views show the procedure by its name.
    /// </summary>
    public override string ToString()
    {
      return _name;
    }
  }
}
