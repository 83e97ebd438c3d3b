/*
 * Flat asset record pairing numeric Seq_ keys with display text for type, requestor, location and
 * department, plus identifying strings and an optional scan date.
 */
using System;

namespace TrackIT.Models
{
    public class AssetResult
    {
        public int Sequence { get; set; }
        public string AssetName { get; set; }
        public string CompanyAssetTag { get; set; }
        public string SerialNumber { get; set; }
        public int Seq_TIAssetType { get; set; }
        public string TIAssetType { get; set; }
        public int Seq_Requestor { get; set; }
        public int Seq_Location { get; set; }
        public int Seq_Department { get; set; }
        public string Requestor { get; set; }
        public string Location { get; set; }
        public string Department { get; set; }
        /// <summary>
        /// Nullable, so an asset never scanned holds null instead of DateTime.MinValue.
        /// </summary>
        public DateTime? LastScannedDate { get; set; }
    }
}
