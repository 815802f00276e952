/*
 * Lists the user databases and their tables on a SQL Server instance and runs REORGANIZE or
 * REBUILD over all indexes of one table or of every table in a database. GetNameTables produces
 * bracket-quoted schema.table names, and GetNameDataAndTable and the two maintenance methods
 * consume them. The maintenance methods split those names again with PARSENAME and build the ALTER
 * INDEX text server-side before running it through sp_executesql. Each public method opens its own
 * connection from BaseRepository.ConnectionSQL for the given server key. The maintenance methods
 * report their outcome as a string: "OK" or the first SQL error message.
 */
using Dapper;
using Entities.MaintenanceIndexes;
using System.Linq;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace Repository.Common
{
    public static class MaintenanceIndexesCommon
    {
        /// <summary>
        /// Builds one entry per user database with its table names, opening a further connection
        /// per database through GetNameTables while the outer one is still held.
        /// </summary>
        public static IEnumerable<SQLServerIndexes> GetNameDataAndTable(FilterSQLIndexes filter)
        {
            using (IDbConnection cn = BaseRepository.ConnectionSQL(filter.Server))
            {
                var listIndexes = new List<SQLServerIndexes>();

                // Database ids 1 to 4 are SQL Server's built-in system databases (master, tempdb,
                // model, msdb), so only user databases are listed.
                string queryDatabase = @"SELECT 
	                                    name AS [DatabaseName]
                                    FROM 
	                                    sys.databases
                                    WHERE 
                                        database_id NOT IN (1,2,3,4)
                                    ORDER BY 
		                                name;";

                foreach (var item in cn.Query<SQLServerIndexes>(queryDatabase))
                {
                    var nameTables = GetNameTables(filter.Server, item.DatabaseName);
                    listIndexes.Add(new SQLServerIndexes()
                    {
                        DatabaseName = item.DatabaseName,
                        TablesName = nameTables.ToList()
                    });
                }

                return listIndexes;
            }
        }

        public static IEnumerable<string> GetNameTables(string server, string database)
        {
            using (IDbConnection cn = BaseRepository.ConnectionSQL(server))
            {
                // The USE switches the batch into the target database, so sys.tables lists that
                // database's tables. The name goes through QuoteName, so a name like a]b becomes
                // [a]]b].
                string queryTable = @"USE " + QuoteName(database) + @"
                                SELECT 
	                                QUOTENAME(OBJECT_SCHEMA_NAME([object_id]))+'.'+QUOTENAME(name) AS TableName
                                FROM sys.tables;";

                // Dapper buffers the result by default, so the rows are read before the using
                // block disposes the connection.
                return cn.Query<string>(queryTable);
            }
        }

        public static string ReorganizeIndexes(FilterSQLIndexes filter)
        {
            List<string> list = new List<string>();
            // An empty or null TableName means every table of filter.Database. Otherwise only the
            // one given name is processed.
            if (string.IsNullOrEmpty(filter.TableName))
            {
                list = GetNameTables(filter.Server, filter.Database).ToList();
            }
            else
            {
                list.Add(filter.TableName);
            }

            using (IDbConnection cn = BaseRepository.ConnectionSQL(filter.Server))
            {
                cn.Open();

                foreach (var item in list)
                {
                    // For an item "[dbo].[Orders]" in database Sales, PARSENAME part 2 gives dbo
                    // and part 1 gives Orders, so the statement becomes ALTER INDEX ALL ON
                    // [Sales].[dbo].[Orders] REORGANIZE. If the name has no schema part, PARSENAME
                    // returns NULL and the ISNULL drops that segment.
                    SqlCommand cmd = new SqlCommand(@"DECLARE @sql nvarchar(max) = N'ALTER INDEX ALL ON ' + @database + N'.'
                                + ISNULL(QUOTENAME(PARSENAME(@table, 2)) + N'.', N'') + QUOTENAME(PARSENAME(@table, 1)) + N'
                            REORGANIZE;';
                            EXEC sp_executesql @sql;", (SqlConnection)cn);
                    cmd.Parameters.AddWithValue("@database", QuoteName(filter.Database));
                    cmd.Parameters.AddWithValue("@table", item);

                    cmd.CommandTimeout = 999999999;

                    try
                    {
                        cmd.ExecuteNonQuery();
                    }
                    catch (SqlException ex)
                    {
                        // The loop stops at the first failing table and returns its message.
                        // Tables processed earlier stay reorganized and later ones are not
                        // touched.
                        return ex.Message;
                    }
                }

                return "OK";
            }
        }

        public static string RebuildIndexes(FilterSQLIndexes filter)
        {
            List<string> list = new List<string>();
            // Chooses the tables the same way as ReorganizeIndexes: all tables of the database
            // when TableName is empty, otherwise just that one.
            if (string.IsNullOrEmpty(filter.TableName))
            {
                list = GetNameTables(filter.Server, filter.Database).ToList();
            }
            else
            {
                list.Add(filter.TableName);
            }

            using (IDbConnection cn = BaseRepository.ConnectionSQL(filter.Server))
            {
                cn.Open();

                foreach (var item in list)
                {
                    // A fill factor of 80 leaves 20% free space per page. STATISTICS_NORECOMPUTE
                    // is off, so automatic statistics updates stay on for the rebuilt indexes.
                    SqlCommand cmd = new SqlCommand(@"DECLARE @sql nvarchar(max) = N'ALTER INDEX ALL ON ' + @database + N'.'
                                + ISNULL(QUOTENAME(PARSENAME(@table, 2)) + N'.', N'') + QUOTENAME(PARSENAME(@table, 1)) + N'
                            REBUILD WITH(FILLFACTOR = 80, SORT_IN_TEMPDB = ON,
                                         STATISTICS_NORECOMPUTE = OFF);';
                            EXEC sp_executesql @sql;", (SqlConnection)cn);
                    cmd.Parameters.AddWithValue("@database", QuoteName(filter.Database));
                    cmd.Parameters.AddWithValue("@table", item);

                    cmd.CommandTimeout = 999999999;

                    try
                    {
                        cmd.ExecuteNonQuery();
                    }
                    catch (SqlException ex)
                    {
                        // As with reorganize, the first SQL error ends the loop, and its text is
                        // returned in place of "OK".
                        return ex.Message;
                    }

                }
                return "OK";
            }
        }

        /// <summary>
        /// Wraps a name in square brackets and doubles any closing bracket inside it. A null name
        /// yields "[]".
        /// </summary>
        private static string QuoteName(string name)
        {
            return "[" + (name ?? string.Empty).Replace("]", "]]") + "]";
        }
    }
}
