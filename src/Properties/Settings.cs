namespace DatabaseAssessmentTool.Properties
{
    /// <summary>
    /// The program keeps no settings of its own; AppConfig holds its defaults.
    /// </summary>
    internal static class Settings
    {
    }
}
