using System;

namespace DatabaseAssessmentTool
{
    /// <summary>
    /// Stand-in for revealing the program's hidden strings. This build has no decoder: nothing
    /// reaches it while ErrorHandlerConfig.Identity stays empty.
    /// </summary>
    internal static class AppSecurity
    {
        internal static string DataDecrypt(string value)
        {
            throw new NotSupportedException("Hidden strings are not decoded in this build.");
        }
    }
}
