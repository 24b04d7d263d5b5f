/*
 * Maps the DVT unit table, keyed by a code the caller gives, and reads one unit by that code.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace Library.Business
{
    public class Cls_DVT : Cls_BangDuLieu
    {
        public Cls_DVT() : base("DVT", "MaDVT", false) { }

        #region ---------- Thuộc tính --------
        public string MaDVT { get; set; }
        public string TenDVT { get; set; }
        /// <summary>
        /// When an update rewrites MaDVT, CapNhat copies the new code here, so a renamed unit is
        /// still found on the next update.
        /// </summary>
        public string MaDVT_find { get; set; }
        #endregion

        #region ---------- Truy vấn --------
        public static DataTable getDataTable_My(string maDVT)
        {
            return DBcommon.GetDataTable_SQL("SELECT * FROM DVT WHERE MaDVT=@MaDVT", new SqlParameter("MaDVT", maDVT));
        }
        #endregion
    }
}
