/*
 * Supplies edition settings: fixed edition strings, an update-check switch, the tests to run, and
 * the SQL text that reads tables, indexes, columns, data samples and stored procedures. LoadTests
 * wires each test to the database and the issue handler before it adds the test to the caller's
 * list. Every SQL property returns a constant string, and SqlGetDataSample is a template that
 * needs its placeholders filled.
 */
using System;
using System.Collections.Generic;

using DatabaseAssessmentTool.DBDom;
using DatabaseAssessmentTool.Tests;

namespace DatabaseAssessmentTool
{
  class VersionLoaders
  {
    static public string ApplicationType
    {
      get { return "trl0"; }
    }

    static public string EditionName
    {
      get { return "Trial"; }
    }
    
    /// <summary>
    /// Always returns true; no condition is evaluated.
    /// </summary>
    public static bool CheckForUpdates()
    {
      return true;
    }

    /// <summary>
    /// Tests are appended in this order, so the caller's list holds them in this sequence.
    /// </summary>
    public static void LoadTests( List<TestBase> list, DBDatabaseInstance database, TestBase.IssueFoundHandler issueFoundHandler )
    {
      AddTest( new TablePrimaryKeyTests(), list, database, issueFoundHandler );
      AddTest( new ForeignKeyTest(), list, database, issueFoundHandler );
      AddTest( new ForeignKeyLoopTest(), list, database, issueFoundHandler );
      AddTest( new ColumnTypeNamingTest(), list, database, issueFoundHandler );
      AddTest( new StrongTypingTest(), list, database, issueFoundHandler );
      AddTest( new EnumTypesTest(), list, database, issueFoundHandler );
      AddTest( new SprocParameterTypeTests(), list, database, issueFoundHandler );
    }

    /// <summary>
    /// Sets the instance and subscribes the handler before adding, so any test taken from the list
    /// can run and report at once.
    /// </summary>
    private static void AddTest( TestBase test, List<TestBase> list, DBDatabaseInstance database, TestBase.IssueFoundHandler issueFoundHandler )
    {
      test.DatabaseInstance = database;
      test.IssueFound += issueFoundHandler;

      list.Add( test );
    }

    public static string SqlGetTables
    {
      get
      {
        // Returns one row per user table. The outer joins keep tables without a primary key and
        // leave their key columns null. A key over several columns gives one row per key column,
        // and ordering by table name keeps a table's rows together.
        return @"SELECT tbl.[Name] as [TableName], tbl.[id] as [TableID], owner.[name] AS [Owner]
,obj.[Name] as [PKName], obj.id as [PKID]
,col.[Name] as [PKColumnName], typ.[Name] AS [PKType]
,CASE col.status & 0x08 WHEN 8 THEN 1 ELSE 0 END AS [IsNullable]
,CASE col.status & 0x80 WHEN 0x80 THEN 1 ELSE 0 END AS [IsIdentity]
,idx.[rows] --Coalesce( idx.[rows], ( SELECT count(*) FROM [tblCleanableAreaTypes] ) ) as [RowCount]
,CASE ( idx.[status] & 16 ) WHEN 16 THEN 1 ELSE 0 END AS [IsClustered]
,ikey.colid
FROM [sysobjects] tbl
LEFT OUTER JOIN [sysobjects] obj ON obj.parent_obj = tbl.id AND obj.xtype = 'PK'
LEFT OUTER JOIN [sysindexes] idx ON idx.id = obj.parent_obj AND ( idx.[status] & 2050 ) = 2050
LEFT OUTER JOIN [sysindexkeys] ikey ON ikey.id = obj.parent_obj AND ikey.indid = idx.indid
LEFT OUTER JOIN [syscolumns] col ON col.colid = ikey.colid AND col.id = obj.parent_obj
LEFT OUTER JOIN [systypes] typ on typ.xusertype = col.xtype
INNER JOIN [sysusers] owner ON owner.uid = tbl.uid
WHERE tbl.xtype = 'U' AND tbl.[Name] != 'dtproperties' AND tbl.[Name] != 'sysdiagrams'
ORDER BY [TableName], [PKName]";
      }
    }

    public static string SqlGetIndexes
    {
      get
      {
        // The inner joins drop tables with no index, and the join to sysindexkeys gives one row
        // per indexed column, so an index over three columns appears three times. IsUnique tests
        // the same 2050 mask that SqlGetTables uses to pick the key index.
        return @"SELECT tbl.[Name] as [TableName], tbl.[id] as [TableID]
,CASE ( idx.[status] & 2050 ) WHEN 2050 THEN 1 ELSE 0 END AS [IsUnique]
,CASE ( idx.[status] & 16 ) WHEN 16 THEN 1 ELSE 0 END AS [IsClustered]
,idx.[Name] as [IndexName]
,idx.indid as [IndexID]
FROM [sysobjects] tbl
INNER JOIN [sysindexes] idx ON idx.id = tbl.id
INNER JOIN [sysindexkeys] ikey ON ikey.id = tbl.id AND ikey.indid = idx.indid
WHERE tbl.xtype = 'U' AND tbl.[Name] != 'dtproperties' AND tbl.[Name] != 'sysdiagrams'
ORDER BY [TableName], [IndexName]";
      }
    }

    public static string SqlGetIndexColumns
    {
      get
      {
        // Maps each index, by table id and index id, to its column names; sorting by index name
        // keeps the columns of one index adjacent.
        return @"SELECT idx.[Name] as [IndexName], tbl.[id] as [TableID]
,idx.indid as [IndexID]
,col.[Name] as [ColumnName]
FROM [sysobjects] tbl
INNER JOIN [sysindexes] idx ON idx.id = tbl.id
INNER JOIN [sysindexkeys] ikey ON ikey.id = tbl.id AND ikey.indid = idx.indid
INNER JOIN [syscolumns] col ON col.colid = ikey.colid AND col.id = tbl.id
WHERE tbl.xtype = 'U' AND tbl.[Name] != 'dtproperties' AND tbl.[Name] != 'sysdiagrams'
ORDER BY [IndexName], [ColumnName]";
      }
    }

    public static string SqlGetColumns
    {
      get
      {
        // Returns one row per column of every user table. The correlated subqueries give the
        // referenced table and column as Table.Column, plus their ids, and are null when the
        // column has no foreign key.
        return @"SELECT obj.[Name] as [TableName], col.[Name], typ.[Name] as [Type]
,owner.[name] AS [Owner]
,obj.[ID] as TableID, col.colid as ColumnID
,col.prec as [Size], col.scale as [Scale], col.IsNullable, col.Status
,CASE col.status & 0x80 WHEN 0x80 THEN 1 ELSE 0 END AS [IsIdentity]
,( select rtbl.[Name] + '.' + rcol.[Name]
from sysforeignkeys sfk
inner join sysobjects rtbl on sfk.rkeyid = rtbl.id
inner join syscolumns rcol on sfk.rkeyid = rcol.id and sfk.rkey = rcol.colid
where sfk.fkeyid = obj.id and sfk.fkey = col.colid ) as [ForeignKey]
,( select rkeyid from sysforeignkeys where fkeyid = obj.id and fkey = col.colid ) AS [FKTable]
,( select rkey from sysforeignkeys where fkeyid = obj.id and fkey = col.colid ) AS [FKColID]
from [syscolumns] col
inner join [systypes] typ on col.xtype=typ.xusertype
inner join [sysobjects] obj on col.id=obj.id
INNER JOIN [sysusers] owner ON owner.uid = obj.uid
WHERE obj.xtype='U' AND obj.[Name] != 'dtproperties' AND obj.[Name] != 'sysdiagrams'
ORDER BY [TableName], [Name]";
      }
    }

    public static string SqlGetDataSample
    {
      get
      {
        // {0} takes a column name, used in both SELECT and GROUP BY, and {1} a table name; the
        // query yields up to 50 distinct values with their counts, most frequent first.
        return @"select top 50 [{0}] as [Value], count(*) as [Count] from [{1}] group by [{0}] order by count(*) desc";
      }
    }

    public static string SqlGetSprocs
    {
      get
      {
        // Reads procedure names and source text from sys.sql_modules rather than sysobjects,
        // skipping the listed diagram-support procedures.
        return @"SELECT obj.Name, mod.definition
FROM sys.sql_modules [mod]
JOIN sys.objects [obj] ON mod.object_id = obj.object_id AND obj.TYPE = 'P'
WHERE obj.name NOT IN ('sp_upgraddiagrams','sp_helpdiagrams','sp_creatediagram','sp_renamediagram','sp_alterdiagram','sp_dropdiagram','sp_helpdiagramdefinition')";
      }
    }
  }
}
