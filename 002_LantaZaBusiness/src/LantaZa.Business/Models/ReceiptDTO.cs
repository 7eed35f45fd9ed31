/*
 * Carries a receipt as raw bytes together with its file name.
 */
namespace LantaZa.Business.Models
{
    public class ReceiptDTO
    {
        public string ReceiptFileName { get; set; }

        public byte[] ReceiptFile { get; set; }
    }
}
