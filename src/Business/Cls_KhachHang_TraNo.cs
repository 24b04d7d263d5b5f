/*
 * Maps KhachHang_TraNo, a customer's debt payments under a database-numbered ID, and reads one
 * customer's payments for a calendar year as rows or as a total.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace Library.Business
{
    public class Cls_KhachHang_TraNo : Cls_BangDuLieu
    {
        public Cls_KhachHang_TraNo() : base("KhachHang_TraNo", "ID", true) { }

        #region ---------- Thuộc tính --------
        public int ID { get; set; }
        public DateTime NgayTra { get; set; }
        public string MaKhachHang { get; set; }
        public int SoTienTra { get; set; }
        public string GhiChu { get; set; }
        public bool Hidden { get; set; }
        public int ID_find { get; set; }
        #endregion

        #region ---------- Truy vấn --------
        /// <summary>
        /// Các lần trả nợ của khách hàng trong năm, theo ngày trả.
        /// </summary>
        public static DataTable GetKhachHang_By_MaKhachHang(string maKhachHang, int nam)
        {
            // The year is taken from NgayTra with YEAR(), and ID orders payments made on the same
            // day.
            return DBcommon.GetDataTable_SQL("SELECT * FROM KhachHang_TraNo WHERE MaKhachHang=@MaKhachHang AND YEAR(NgayTra)=@Nam ORDER BY NgayTra, ID",
                new SqlParameter("MaKhachHang", maKhachHang), new SqlParameter("Nam", nam));
        }

        public static double GetTongTienDaTra(string maKhachHang, int nam)
        {
            // Sums the year's payments: 300,000 and 200,000 give 500,000. With no payment the SUM
            // is NULL and the result is 0.
            return Convert.ToDouble(GiaTriDau(0, "SELECT SUM(SoTienTra) FROM KhachHang_TraNo WHERE MaKhachHang=@MaKhachHang AND YEAR(NgayTra)=@Nam",
                new SqlParameter("MaKhachHang", maKhachHang), new SqlParameter("Nam", nam)));
        }
        #endregion
    }
}
