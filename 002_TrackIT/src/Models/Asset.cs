/*
 * Plain data models for Json.NET. Asset maps JSON keys that are number strings onto BaseFieldClass
 * wrappers, so each field arrives as an object holding a Value rather than a bare value.
 * RootAssetType and AssetType instead bind plain values by property name. Asset's two read-only
 * helpers unwrap the tag and serial number for display, and turn an absent wrapper into an empty
 * string so callers need no null check.
 */
using Newtonsoft.Json;
using System;

namespace TrackIT.Models
{
    public class Asset
    {
        /// <summary>
        /// Each JSON key here is a number string, not the property name. A key missing from the
        /// payload leaves the wrapper null, not a wrapper holding a default Value.
        /// </summary>
        [JsonProperty("1")]
        public BaseFieldClass<int> AssetID { get; set; }

        [JsonProperty("4")]
        public BaseFieldClass<bool> Retired { get; set; }

        [JsonProperty("7")]
        public BaseFieldClass<string> AssetName { get; set; }

        [JsonProperty("12")]
        public BaseFieldClass<string> AssetTag { get; set; }

        [JsonProperty("27")]
        public BaseFieldClass<string> SerialNumber { get; set; }

        [JsonProperty("81")]
        public BaseFieldClass<int> Seq_TIAssetType { get; set; }

        [JsonProperty("82")]
        public BaseFieldClass<string> TIAssetType { get; set; }

        [JsonProperty("31")]
        public BaseFieldClass<int> Seq_Owner { get; set; }

        [JsonProperty("32")]
        public BaseFieldClass<int> Seq_Location { get; set; }

        [JsonProperty("33")]
        public BaseFieldClass<int> Seq_Department { get; set; }

        [JsonProperty("39")]
        public BaseFieldClass<string> Owner { get; set; }

        [JsonProperty("42")]
        public BaseFieldClass<string> Location { get; set; }

        [JsonProperty("41")]
        public BaseFieldClass<string> Department { get; set; }

        [JsonProperty("101")]
        public BaseFieldClass<DateTime?> LastScannedDate { get; set; } 

        /// <summary>
        /// Returns AssetTag.Value when the wrapper exists. Only the wrapper is checked, so a
        /// present wrapper whose Value is null still returns null rather than an empty string.
        /// </summary>
        [JsonIgnore]
        public string AssetTagValue
        {
            get
            {
                if(AssetTag != null)
                {
                    return AssetTag.Value;
                }
                return string.Empty;
            }
        }
        [JsonIgnore]
        public string SerialNumberValue
        {
            get
            {
                if(SerialNumber != null)
                {
                    return SerialNumber.Value;
                }
                return string.Empty;
            }
        }
    }

    public class RootAssetType
    {
        public int Count { get; set; }
        public System.Collections.Generic.List<AssetType> AssetTypes { get; set; }
    }

    public class AssetType
    {
        public System.DateTime LastModified { get; set; }
        public int Seq_Group { get; set; }
        public string Type { get; set; }
        public Nullable<int> Seq_Parent { get; set; }
        public int InActive { get; set; }
        public int Children { get; set; }
        public bool IsSystem { get; set; }
        public int Id { get; set; }
    }
}
