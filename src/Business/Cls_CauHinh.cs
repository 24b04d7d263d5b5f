/*
 * Maps the CauHinh table onto Cls_BangDuLieu with an ID that the caller gives rather than one the
 * database numbers, and reads a row by that ID.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace Library.Business
{
    public class Cls_CauHinh : Cls_BangDuLieu
    {
        /// <summary>
        /// Because the key is not auto-numbered, doInsert writes ID along with the other columns.
        /// </summary>
        public Cls_CauHinh() : base("CauHinh", "ID", false) { }

        #region ---------- Thuộc tính --------
        public int ID { get; set; }
        public string ThamSo { get; set; }
        public string GiaTri { get; set; }
        public bool Hidden { get; set; }
        public int ID_find { get; set; }
        #endregion

        #region ---------- Truy vấn --------
        /// <summary>
        /// True when getDataTable_My finds at least one row for the ID.
        /// </summary>
        public static bool Exits_Key(int iD)
        {
            return getDataTable_My(iD).Rows.Count > 0;
        }

        public static DataTable getDataTable_My(int iD)
        {
            return DBcommon.GetDataTable_SQL("SELECT * FROM CauHinh WHERE ID=@ID", new SqlParameter("ID", iD));
        }
        #endregion
    }
}
