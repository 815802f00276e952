/*
 * Report row for one inventory check: vehicle, point and address, expected Qtt beside reported
 * QttReport, the checker and their coordinates, radius, note, validation data and a Result flag.
 */
using System;

namespace Entities.Ooh
{
    public class InventoryOohReport
    {
        public string Vehicle { get; set; }
        public string Point { get; set; }
        public string Address { get; set; }
        public string Number { get; set; }
        public int Qtt { get; set; }
        public int QttReport { get; set; }
        public string Username { get; set; }
        public string UserLat { get; set; }
        public string UserLong { get; set; }
        public int Radius { get; set; }
        public string Obs { get; set; }
        public bool ValidateInventory { get; set; }
        /// <summary>
        /// Non-nullable here, unlike in InventoryOohPoint, so a row built without it holds
        /// DateTime.MinValue.
        /// </summary>
        public DateTime VerifiedDateInventory { get; set; }
        public bool Result { get; set; }
    }
}
