/*
 * Maps the DonGiaKhachHang price table, whose key the database numbers. It also gives a product's
 * price rows, rows by Hidden flag, and a display view joined to product and type names.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace Library.Business
{
    public class Cls_DonGiaKhachHang : Cls_BangDuLieu
    {
        /// <summary>
        /// With an auto-numbered key, doInsert leaves ID_DonGiaKhachHang out and updates never
        /// write it, so the key-sync step in CapNhat never runs here.
        /// </summary>
        public Cls_DonGiaKhachHang() : base("DonGiaKhachHang", "ID_DonGiaKhachHang", true) { }

        #region ---------- Thuộc tính --------
        public int ID_DonGiaKhachHang { get; set; }
        public string MaHangHoa { get; set; }
        public int DonGiaBanLe { get; set; }
        public int DonGiaBanSi { get; set; }
        public bool Hidden { get; set; }
        public int ID_DonGiaKhachHang_find { get; set; }
        #endregion

        #region ---------- Truy vấn --------
        /// <summary>
        /// Removes every price row of the product, however many there are.
        /// </summary>
        public static void Delete_MaHangHoa(string maHangHoa)
        {
            DBcommon.ExecuteNonQuery_SQL("DELETE FROM DonGiaKhachHang WHERE MaHangHoa=@MaHangHoa", new SqlParameter("MaHangHoa", maHangHoa));
        }

        public static DataTable getDataTable_Hidden(bool hidden)
        {
            return DBcommon.GetDataTable_SQL("SELECT * FROM DonGiaKhachHang WHERE Hidden=@Hidden", new SqlParameter("Hidden", hidden));
        }

        /// <summary>
        /// Sorted by ID, so rows come in the order the database numbered them.
        /// </summary>
        public static DataTable getDataTable_With_MaHangHoa(string maHangHoa)
        {
            return DBcommon.GetDataTable_SQL("SELECT * FROM DonGiaKhachHang WHERE MaHangHoa=@MaHangHoa ORDER BY ID_DonGiaKhachHang",
                new SqlParameter("MaHangHoa", maHangHoa));
        }

        public static DataTable GetView_DonGiaKhachHang_Has_TenHangHoa_MoTaLoaiHang()
        {
            // The LEFT JOINs keep price rows whose product or type is missing, with TenHangHoa or
            // MoTaLoaiHang null. Only rows with Hidden=0 are returned, ordered by the product's
            // ViTriRec and then by code.
            return DBcommon.GetDataTable_SQL("SELECT d.*, h.TenHangHoa, l.MoTaLoaiHang FROM DonGiaKhachHang d"
                + " LEFT JOIN HangHoa h ON h.MaHangHoa=d.MaHangHoa LEFT JOIN LoaiHang l ON l.LoaiHang=h.LoaiHang"
                + " WHERE d.Hidden=0 ORDER BY h.ViTriRec, d.MaHangHoa");
        }
        #endregion
    }
}
