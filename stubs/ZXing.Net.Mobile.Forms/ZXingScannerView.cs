// Stand-in for ZXing.Net.Mobile.Forms' scanner view (the library is not served). The camera is a
// device, so no frame is decoded here: a scan is handed in through StandIn.Camera.Scan and reaches
// each view that is scanning and whose Options allow its format. Written from the app's callers.
using System.Collections.Generic;
using Xamarin.Forms;
using ZXing.Mobile;

namespace ZXing.Net.Mobile.Forms
{
    public delegate void ScanResultDelegate(Result result);

    public class ZXingScannerView : View
    {
        internal static readonly List<ZXingScannerView> Scanning = new List<ZXingScannerView>();

        private bool isScanning;

        public event ScanResultDelegate OnScanResult;

        public MobileBarcodeScanningOptions Options { get; set; }

        public bool IsScanning
        {
            get { return isScanning; }
            set
            {
                isScanning = value;
                lock (Scanning)
                {
                    Scanning.Remove(this);
                    if (value)
                    {
                        Scanning.Add(this);
                    }
                }
            }
        }

        internal bool Receive(Result result)
        {
            var formats = Options?.PossibleFormats;
            if (!IsScanning || (formats != null && formats.Count > 0 && !formats.Contains(result.BarcodeFormat)))
            {
                return false;
            }
            OnScanResult?.Invoke(result);
            return true;
        }
    }
}
