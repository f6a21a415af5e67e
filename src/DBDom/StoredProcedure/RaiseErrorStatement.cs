/*
 * Models a raise-error statement in the stored-procedure object model as a Statement holding a
 * message expression and integer class, state and code values, each in a plain get/set property
 * with no validation; unset values stay null or zero.
 */
namespace DatabaseAssessmentTool.DBDom.StoredProcedure
{
    public class RaiseErrorStatement : Statement
    {
        private Expression _message; //can be a variable or a message or message id
        private int _class;
        private int _state;
        private int _code;

        public Expression Message
        {
            get { return _message; }
            set { _message = value; }
        }

        public int Class
        {
            get { return _class; }
            set { _class = value; }
        }

        public int State
        {
            get { return _state; }
            set { _state = value; }
        }

        public int Code
        {
            get { return _code; }
            set { _code = value; }
        }
    }
}
