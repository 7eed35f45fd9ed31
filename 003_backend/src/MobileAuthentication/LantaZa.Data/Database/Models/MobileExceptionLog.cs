/*
 * Defines the row layout for a local SQLite table of exception records captured on the device. The
 * database assigns the key on insert, and SQLiteDBHelper adds, reads and clears these rows.
 */
using System;
using SQLite;

namespace LantaZa.Data.Database.Models
{
    public class MobileExceptionLog
    {
        /// <summary>
        /// The key is left at zero when a row is built. The database fills it in when the row is
        /// inserted.
        /// </summary>
        [PrimaryKey, AutoIncrement]
        public long MobileExceptionLogID { get; set; }
        public long TpaID { get; set; }
        public long TpaOrganizationID { get; set; }
        public long EmployerOrganizationID { get; set; }
        public long UserID { get; set; }
        public int PageID { get; set; }
        public string DeviceID { get; set; }
        public int MobileDeviceTypeID { get; set; }
        public string LogTraceDetail { get; set; }
        public DateTime LoggedDate { get; set; }
    }
}
