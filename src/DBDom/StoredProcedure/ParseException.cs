using System;

namespace DatabaseAssessmentTool.DBDom.StoredProcedure
{
    /// <summary>
    /// Exception thrown by the parser
    /// </summary>
    public class ParseException : Exception
    {
        /// <summary>
        /// Hold the line number where the exception was thrown
        /// </summary>
        private int _line;

        /// <summary>
        /// Line is the number of the token line where parsing failed, so it can be shown together
        /// with the message.
        /// </summary>
        public int Line
        {
            get { return _line; }
        }

        /// <summary>
        /// Generate a new exception
        /// </summary>
        /// <param name="msg">The message indicating a parsing error</param>
        /// <param name="line">The token line number</param>
        public ParseException(string msg, int line)
            : base(msg)
        {
            _line = line;
        }


    }
}
