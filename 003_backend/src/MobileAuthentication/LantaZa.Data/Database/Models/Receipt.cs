/*
 * Defines the row layout for receipt files stored locally as raw bytes. Its flags let
 * SQLiteDBHelper split snap-claim receipts from others and track which ones are uploaded.
 */
using SQLite;

namespace LantaZa.Data.Database.Models
{
    public class Receipt
    {
        [PrimaryKey, AutoIncrement]
        public long ReceiptID { get; set; }
        public string ReceiptFileName { get; set; }
        public byte[] ReceiptFile { get; set; }
        public bool IsSnapClaim { get; set; }
        public bool IsUploaded { get; set; }
        /// <summary>
        /// Stays null until UpdateReceipt writes an id, which it does together with setting
        /// IsUploaded.
        /// </summary>
        public long? ClaimZipLineFileID { get; set; }
    }
}
