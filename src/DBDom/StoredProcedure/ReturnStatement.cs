/*
 * Models a return statement as a Statement whose optional return value expression defaults to
 * null.
 */
namespace DatabaseAssessmentTool.DBDom.StoredProcedure
{
    public class ReturnStatement : Statement
    {
        private Expression _returnValue; //optional
        public Expression ReturnValue
        {
            get { return _returnValue; }
            set { _returnValue = value; }
        }
    }
}
