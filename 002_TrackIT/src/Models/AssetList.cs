/*
 * Plain data holders: RootAssets wraps one Asset, and AssetList carries a count alongside two
 * separate Asset lists.
 */
using System.Collections.Generic;

namespace TrackIT.Models
{
    public class RootAssets
    {
        public Asset Asset
        {
            get;
            set;
        }
    }

    public class AssetList
    {
        public int Count { get; set; }
        public List<Asset> Assets { get; set; }
        public List<Asset> Asset { get; set; }
    }
}
