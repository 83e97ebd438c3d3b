// Stands in for the device's camera under ZXing.Net.Mobile.Forms' scanner view: the launcher or a
// test hands in what the camera read, and every scanner view that is scanning now receives it.
using System;
using System.Text;
using ZXing;
using ZXing.Net.Mobile.Forms;

namespace StandIn
{
    public static class Camera
    {
        /// <summary>
        /// Raises OnScanResult, on the calling thread, on each scanner view whose IsScanning is
        /// true and whose Options allow the format; returns how many views received the scan.
        /// </summary>
        public static int Scan(string text, BarcodeFormat format)
        {
            var result = new Result(text, Encoding.UTF8.GetBytes(text), new ResultPoint[0], format);
            ZXingScannerView[] views;
            lock (ZXingScannerView.Scanning)
            {
                views = ZXingScannerView.Scanning.ToArray();
            }
            int received = 0;
            foreach (var view in views)
            {
                if (view.Receive(result))
                {
                    received++;
                }
            }
            Console.WriteLine($"scan: {format} {text} -> {received} scanner view(s)");
            return received;
        }
    }
}
