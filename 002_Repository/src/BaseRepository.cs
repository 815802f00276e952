/*
 * Creates connection objects from connection strings kept in the application settings, one key per
 * target database. The MySQL methods each read a fixed key. ConnectionSQL picks a SQL Server key
 * by server name and falls back to the general "SQLServer" key for any other name. No connection
 * is opened here, and the repositories wrap the returned object in a using block so it is disposed
 * after their queries.
 */
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using MySql.Data.MySqlClient;

namespace Repository
{
    public static class BaseRepository
    {
        public static IDbConnection ConnectionMySQL()
        {
            return new MySqlConnection(ConfigurationManager.AppSettings["MySQL"]);
        }

        public static IDbConnection ConnectionMySQLQuavomex()
        {
            return new MySqlConnection(ConfigurationManager.AppSettings["MySQLQuavomex"]);
        }

        /// <summary>
        /// Matching is ordinal and case-sensitive, so "web" or " WEB" falls through to the
        /// "SQLServer" key rather than "SQLServerWeb". A null server throws NullReferenceException
        /// on the first Equals call.
        /// </summary>
        public static IDbConnection ConnectionSQL(string server)
        {
            if (server.Equals("OOH"))
            {
                return new SqlConnection(ConfigurationManager.AppSettings["SQLServerOoh"]);
            }
            else if (server.Equals("WEB"))
            {
                return new SqlConnection(ConfigurationManager.AppSettings["SQLServerWeb"]);
            }
            else if (server.Equals("AUTH"))
            {
                return new SqlConnection(ConfigurationManager.AppSettings["SQLServerAuth"]);
            }
            else if (server.Equals("SPA"))
            {
                return new SqlConnection(ConfigurationManager.AppSettings["SQLServerSpa"]);
            }
            else if (server.Equals("WORDS"))
            {
                return new SqlConnection(ConfigurationManager.AppSettings["SQLServerWords"]);
            }
            else if (server.Equals("REVENUE"))
            {
                return new SqlConnection(ConfigurationManager.AppSettings["SQLServerRevenue"]);
            }
            else if (server.Equals("VERIFICACAO"))
            {
                return new SqlConnection(ConfigurationManager.AppSettings["SQLServerVerificacao"]);
            }
            else if (server.Equals("STREAMING"))
            {
                return new SqlConnection(ConfigurationManager.AppSettings["SQLServerStreaming"]);
            }
            else
            {
                return new SqlConnection(ConfigurationManager.AppSettings["SQLServer"]);
            }
        }
    }
}
