/*
 * Wraps one on-device SQLite connection behind a lazily created shared instance, and creates the
 * exception-log and receipt tables the first time that instance is built. Exception logs follow an
 * insert, read-all, delete-all cycle. Receipts are inserted in batches, then listed by snap-claim
 * flag and upload state. They are marked uploaded by id, then removed per flag. Deletes and
 * updates on receipts use raw SQL with positional parameters, so the table and column names in
 * those strings must match the Receipt properties.
 */
using System.Linq;
using System.IO;
using System.Collections.Generic;
using LantaZa.Data.Database.Models;

namespace LantaZa.Data.Database
{
    public class SQLiteDBHelper
    {
        private static SQLiteDBHelper Instance;
        private readonly SQLite.SQLiteConnection db;
        public static SQLiteDBHelper GetInstance { 
            get
            {
                // The first access opens the database and creates tables. Every later access
                // returns that same object and connection.
                if (Instance == null)
                {
                    Instance = new SQLiteDBHelper();
                }
                return Instance;
            }
        }

        readonly string SQLITE_DATABASE_NAME = ".LantaZa.db";

        private SQLiteDBHelper()
        {
            // The database file sits in the user's documents folder, under a name that begins with
            // a dot.
            var dbPath = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments),
                this.SQLITE_DATABASE_NAME);

            // The second argument makes DateTime values such as LoggedDate be stored as ticks
            // rather than text.
            db = new SQLite.SQLiteConnection(dbPath, true);

            // Creates each table only if it is missing, so reopening an existing database keeps
            // its rows.
            db.CreateTable<MobileExceptionLog>();
            db.CreateTable<Receipt>();
        }

        #region MobileExceptionLog

        public void InsertException(MobileExceptionLog mobileExceptionLog)
        {
            db.Insert(mobileExceptionLog);
        }

        public List<MobileExceptionLog> GetAllExceptions()
        {
            return db.Table<MobileExceptionLog>().ToList();
        }

        public void DeleteAllExceptions()
        {
            db.DeleteAll<MobileExceptionLog>();
        }

        #endregion

        #region Receipt

        public void InsertReceipts(List<Receipt> receipts)
        {
            // Passing true runs the whole batch in one transaction, so a failing row leaves none
            // of the batch inserted.
            db.InsertAll(receipts, true);
        }

        public List<Receipt> GetAllReceipts(bool isSnapClaim)
        {
            return db.Table<Receipt>().Where(x => x.IsSnapClaim == isSnapClaim).ToList();
        }

        public List<Receipt> GetAllReceiptsForUpload(bool isSnapClaim)
        {
            // Upload candidates are the receipts for the given flag that are not yet marked
            // uploaded. UpdateReceiptStatus and UpdateReceipt take them out of this list.
            return db.Table<Receipt>().Where(x => x.IsSnapClaim == isSnapClaim && x.IsUploaded == false).ToList();
        }

        public List<Receipt> GetAllUploadedReceipts(bool isSnapClaim)
        {
            return db.Table<Receipt>().Where(x => x.IsSnapClaim == isSnapClaim && x.IsUploaded == true).ToList();
        }

        public void DeleteAllReceipts(bool isSnapClaim)
        {
            // SQLite stores booleans as integers, so the flag is bound as 1 or 0. For example,
            // false deletes only rows where IsSnapClaim is 0.
            db.Execute("DELETE FROM Receipt WHERE IsSnapClaim = ?", (isSnapClaim) ? 1 : 0);
        }

        public void UpdateReceiptStatus(long receiptId)
        {
            db.Execute("UPDATE Receipt SET IsUploaded = 1 WHERE ReceiptID = ?", receiptId);
        }

        public void UpdateReceipt(long uploadedZipLineFileID, long receiptId)
        {
            // Records the uploaded file id and marks the receipt uploaded in one statement. A
            // receiptId with no row changes nothing.
            db.Execute("UPDATE Receipt SET ClaimZipLineFileID = ?, IsUploaded = 1 WHERE ReceiptID = ?", uploadedZipLineFileID, receiptId);
        }
        #endregion
    }
}
