/*
 * Holds four string filters: server, database, table name and a maintenance choice.
 */
namespace Entities.MaintenanceIndexes
{
    public class FilterSQLIndexes
    {
        public string Server { get; set; }
        public string Database { get; set; }
        public string TableName { get; set; }
        public string Maintenance { get; set; }
    }
}
