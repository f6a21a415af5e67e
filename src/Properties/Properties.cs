// The program keeps no settings of its own (AppConfig holds its defaults); this only declares the
// namespace that AppConfig and DBDatabaseInstance import.
namespace DatabaseAssessmentTool.Properties
{
}
