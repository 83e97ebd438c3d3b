// Stand-in for ZXing.Net.Mobile's scanning options (the library is not served): the barcode
// formats a scanner view accepts; empty or unset accepts every format.
using System.Collections.Generic;

namespace ZXing.Mobile
{
    public class MobileBarcodeScanningOptions
    {
        public List<BarcodeFormat> PossibleFormats { get; set; }
    }
}
