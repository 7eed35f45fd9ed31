/*
 * One receipt entry: a name plus either a decoded image or PDF bytes.
 */
using Android.Graphics;

namespace LantaZa.AndroidApp.Src.Activities
{
    public class ReceiptImage
    {
        public string ReceiptFileName { get; set; }
        public Bitmap ReceiptFile { get; set; }

        public byte[] pdfFile { get; set; }
    }
}
