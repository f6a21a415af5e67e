/*
 * Pairs a token's text with its line number; both are fixed at construction, and ToString yields
 * only the text.
 */
namespace DatabaseAssessmentTool.DBDom.StoredProcedure
{
	internal class Token
	{
		private string _value;
		private int _line;

		public string Value
		{
			get { return _value; }
		}

		public int Line
		{
			get { return _line; }
		}

		public Token(string val, int line)
		{
			_value = val;
			_line = line;
		}

		public override string ToString()
		{
			return _value;
		}
	}
}
