// Stands in for ZXing.Net.Mobile(.Forms): the scanner page raises OnScanResult for each code the host scans (Scan) while it is scanning.
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using ZXing.Mobile;

namespace ZXing.Mobile
{
    public class MobileBarcodeScanningOptions
    {
        public List<BarcodeFormat> PossibleFormats { get; set; }
    }
}

namespace ZXing.Net.Mobile.Forms
{
    public delegate void ScanResultDelegate(Result result);

    public class ZXingScannerPage : ContentPage
    {
        readonly MobileBarcodeScanningOptions options;

        public ZXingScannerPage(MobileBarcodeScanningOptions options)
        {
            this.options = options;
            IsScanning = true;
            Content = new Label
            {
                Text = "Apunte la cámara al código de barras para escanearlo",
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.Center
            };
        }

        public event ScanResultDelegate OnScanResult;

        public bool IsScanning { get; set; }

        public void Scan(string code)
        {
            if (IsScanning)
            {
                OnScanResult?.Invoke(new Result(code, null, null, FormatOf(code)));
            }
        }

        BarcodeFormat FormatOf(string code)
        {
            bool digits = !string.IsNullOrEmpty(code) && code.All(char.IsDigit);
            // The format is guessed from the text here (13 digits give EAN_13, 12 give UPC_A,
            // anything else QR_CODE, or the first allowed format if that one is not allowed),
            // while ZXing reports the format it decoded.
            var read = digits && code.Length == 13 ? BarcodeFormat.EAN_13
                : digits && code.Length == 12 ? BarcodeFormat.UPC_A
                : BarcodeFormat.QR_CODE;
            var formats = options?.PossibleFormats;
            return formats == null || formats.Count == 0 || formats.Contains(read) ? read : formats[0];
        }
    }
}
