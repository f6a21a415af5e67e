/*
 * Checks every table of the database instance for primary-key problems and attaches each issue to
 * the table's Issues list before reporting it through ReportIssue. A missing key yields one
 * critical issue. Otherwise the key column's identity flag and the key's clustering are checked
 * independently.
 */
using DatabaseAssessmentTool.DBDom;
using DatabaseAssessmentTool.Issues;
using DatabaseAssessmentTool.Fixes;

namespace DatabaseAssessmentTool.Tests
{
  public class TablePrimaryKeyTests : TestBase
  {
    public override void RunTest()
    {
      foreach( DBTable tbl in DatabaseInstance.Tables.Values )
      {
        // Without a key the identity and clustering checks are skipped, because both read members
        // of PrimaryKey.
        if( tbl.PrimaryKey == null )
        {
          TableDefinitionIssue issue = new TableDefinitionIssue( tbl
          , "Table does not have a primary key defined.", IssueBase.IssueSeverity.Critical
          , "Tables should have a primary key for foreign references and query performance." );
          issue.Fix = new AddPrimaryKeyFix();
          tbl.Issues.Add( issue );
          ReportIssue( issue );
        }
        else
        {
          // These two checks can both fire: a key that is neither identity nor clustered produces
          // two intermediate issues, and a clustered identity key produces none.
          if( !tbl.PrimaryKey.Column.IsIdentity )
          {
            TableDefinitionIssue issue = new TableDefinitionIssue( tbl
            , "Primary key is not an identity", IssueBase.IssueSeverity.Intermediate
            , "The best way to create record key values is to use the built-in identity feature.  Exceptions to this include tables with data that was imported from another database and distributed data." );
            issue.Fix = new PrimaryKeyIdentityFix();
            tbl.Issues.Add( issue );
            ReportIssue( issue );
          }

          if( !tbl.PrimaryKey.IsClustered )
          {
            TableDefinitionIssue issue = new TableDefinitionIssue( tbl
            , "Primary key is not clustered", IssueBase.IssueSeverity.Intermediate
            , "Making a primary key clustered can increase query performance." );
            // No automated change here; the fix only carries the instruction text.
            issue.Fix = new DescriptionOnlyFix( "Alter the primary key index to make it clustered." );
            tbl.Issues.Add( issue );
            ReportIssue( issue );
          }
        }
      }
    }

    public override string Name
    {
      get { return "Check the table for a primary key"; }
    }
  }
}
