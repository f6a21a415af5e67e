/*
 * A function call node holding a name and its argument expressions; Parameters has no setter, so
 * callers fill the list it returns.
 */
using System.Collections.Generic;

namespace DatabaseAssessmentTool.DBDom.StoredProcedure
{
  public class FunctionReferenceExpression : Expression
  {
    private string _name;
    public string Name
    {
      get { return _name; }
      set { _name = value; }
    }

    private List<Expression> _parameters = new List<Expression>();
    public List<Expression> Parameters
    {
      get { return _parameters; }
    }
  }
}
