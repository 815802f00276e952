/*
 * Gives the tests their own Dapper statements on BaseRepository's MySQL connection or on a SQL
 * Server connection chosen by name, with each call opening and disposing its connection. Parallel
 * runs are disabled because the tests delete and reseed the same fixed ids.
 */
using Dapper;
using Repository;
using System.Data;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>Runs the tests' own statements on the stores the app uses (BaseRepository's connections).</summary>
    public static class Db
    {
        public static void MySql(string sql, object param = null)
        {
            using (IDbConnection connection = BaseRepository.ConnectionMySQL())
                connection.Execute(sql, param);
        }

        public static void Sql(string server, string sql, object param = null)
        {
            using (IDbConnection connection = BaseRepository.ConnectionSQL(server))
                connection.Execute(sql, param);
        }
    }
}
