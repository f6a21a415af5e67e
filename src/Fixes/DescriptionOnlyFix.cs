using DatabaseAssessmentTool.SqlScript;

namespace DatabaseAssessmentTool.Fixes
{
    /// <summary>
    /// A fix that only tells the user what to do; it never decides and writes no SQL, so
    /// resolving its issue always fails.
    /// </summary>
    public class DescriptionOnlyFix : FixBase
    {
        private string _description;

        public DescriptionOnlyFix(string description)
        {
            _description = description;
        }

        public override string FixDescription
        {
            get { return _description; }
        }

        /// <summary>
        /// Nothing can be scripted, so the fix is never accepted.
        /// </summary>
        protected override bool Decide()
        {
            return false;
        }

        protected override void AddScript(SqlScriptWriter writer)
        {
        }
    }
}
