/*
 * Maps KhachHang_DauKy, a customer's opening balance for a year under a database-numbered ID. It
 * lists a year with customer and type names, counts rows per customer and year, and clears a
 * year's opening balances.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace Library.Business
{
    public class Cls_KhachHang_DauKy : Cls_BangDuLieu
    {
        public Cls_KhachHang_DauKy() : base("KhachHang_DauKy", "ID", true) { }

        #region ---------- Thuộc tính --------
        public int ID { get; set; }
        public string MaKhachHang { get; set; }
        public int Nam { get; set; }
        public int SoDuDauKy { get; set; }
        public bool Hidden { get; set; }
        public int ID_find { get; set; }
        #endregion

        #region ---------- Truy vấn --------
        public static DataTable GetData_Has_TenKhachHang_And_MoTaKKH(int nam)
        {
            // The LEFT JOINs keep balances whose customer or customer type is gone, with the name
            // columns null.
            return DBcommon.GetDataTable_SQL("SELECT k.*, c.TenKhachHang, l.MoTaLoaiKhachHang FROM KhachHang_DauKy k"
                + " LEFT JOIN KhachHang c ON c.MaKhachHang=k.MaKhachHang LEFT JOIN LoaiKhachHang l ON l.LoaiKhachHang=c.LoaiKhachHang"
                + " WHERE k.Nam=@Nam ORDER BY k.MaKhachHang", new SqlParameter("Nam", nam));
        }

        public static int Count_MaKhachHang_And_Nam(string maKhachHang, int nam)
        {
            // COUNT always returns one row. A value above 1 means the customer has several
            // balances for the year.
            return Convert.ToInt32(GiaTriDau(0, "SELECT COUNT(*) FROM KhachHang_DauKy WHERE MaKhachHang=@MaKhachHang AND Nam=@Nam",
                new SqlParameter("MaKhachHang", maKhachHang), new SqlParameter("Nam", nam)));
        }

        /// <summary>
        /// Xóa số dư đầu kỳ của năm: cả công nợ khách hàng lẫn tồn kho hàng hóa.
        /// </summary>
        public static void XoaSoDuDauKy_Nam(int nam)
        {
            // The customer balances are deleted first, then the product opening stock of the same
            // year. Other years are not touched.
            DBcommon.ExecuteNonQuery_SQL("DELETE FROM KhachHang_DauKy WHERE Nam=@Nam", new SqlParameter("Nam", nam));
            DBcommon.ExecuteNonQuery_SQL("DELETE FROM HangHoa_DauKy WHERE Nam=@Nam", new SqlParameter("Nam", nam));
        }
        #endregion
    }
}
