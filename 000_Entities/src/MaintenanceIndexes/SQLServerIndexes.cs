using System.Collections.Generic;

namespace Entities.MaintenanceIndexes
{
    /// <summary>
    /// Names one database and lists its tables; the list stays null until assigned.
    /// </summary>
    public class SQLServerIndexes
    {
        public string DatabaseName { get; set; }
        public List<string> TablesName { get; set; }
    }
}
