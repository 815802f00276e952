/*
 * One inventory check of a point, tied to a user and a schedule. It records who checked, the
 * vehicle, an optional campaign, and the point with its address, expected Qtt and coordinates. It
 * also holds the user's own coordinates, a note, a radius, image data, and the validation flags
 * with their timestamps.
 */
using System;
using System.Collections.Generic;

namespace Entities.Ooh
{
    public class InventoryOohPoint
    {
        public int IdUser { get; set; }
        public string Username { get; set; }
        public int IdProfile { get; set; }
        public int IdVehicle { get; set; }
        public string Vehicle { get; set; }
        public int IdSchedule { get; set; }
        /// <summary>
        /// IdCampaign is nullable, so a schedule without a campaign carries null rather than zero.
        /// </summary>
        public int? IdCampaign { get; set; }
        public string Campaign { get; set; }
        public bool ValidateCampaign { get; set; }
        public DateTime? VerifiedDateSchedule { get; set; }
        public int IdPointOoh { get; set; }
        public string Point { get; set; }
        public int IdAddressPointOoh { get; set; }
        public string Address { get; set; }
        public string Number { get; set; }
        public int Qtt { get; set; }
        /// <summary>
        /// Point and user coordinates are strings, so any distance or radius check must parse them
        /// first.
        /// </summary>
        public string Lat { get; set; }
        public string Long { get; set; }
        public string Obs { get; set; }
        public string UserLat { get; set; }
        public string UserLong { get; set; }
        public DateTime? VerifiedDateInventory { get; set; }
        /// <summary>
        /// Radius is double? here but int in InventoryOohReport, so copying it needs a null check
        /// and a cast that drops the fraction.
        /// </summary>
        public double? Radius { get; set; }
        public string Image { get; set; }
        public bool ValidateInventory { get; set; }
        /// <summary>
        /// ImageBytes holds raw byte arrays beside the Image string and starts null.
        /// </summary>
        public List<byte[]> ImageBytes { get; set; }
    }
}
