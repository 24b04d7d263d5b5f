/*
 * Maps XuatHang goods-out vouchers, whose ID_XuatHang the database numbers. Each voucher stores
 * the customer's code and also a copy of the name. Queries read vouchers by ID, by day or by
 * customer and year, find a day's highest code, add up payments and freight for a year, and
 * rewrite the stored name.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace Library.Business
{
    public class Cls_XuatHang : Cls_BangDuLieu
    {
        /// <summary>
        /// The key is auto-numbered, so doInsert leaves ID_XuatHang out and the database assigns
        /// it.
        /// </summary>
        public Cls_XuatHang() : base("XuatHang", "ID_XuatHang", true) { }

        #region ---------- Thuộc tính --------
        public int ID_XuatHang { get; set; }
        public string MaXuatHang { get; set; }
        public DateTime NgayXuat { get; set; }
        public string MaKhachHang { get; set; }
        public string TenKhachHang { get; set; }
        public bool CoHoaDonDo { get; set; }
        public string NguoiNhanTien { get; set; }
        public int ThanhToan { get; set; }
        public int PhiVanChuyen { get; set; }
        public int ID_XuatHang_find { get; set; }
        #endregion

        #region ---------- Truy vấn --------
        public static DataTable getDataTable_My(int idXuatHang)
        {
            return DBcommon.GetDataTable_SQL("SELECT * FROM XuatHang WHERE ID_XuatHang=@ID_XuatHang", new SqlParameter("ID_XuatHang", idXuatHang));
        }

        /// <summary>
        /// Số phiếu xuất lớn nhất của ngày, "" khi ngày đó chưa có phiếu.
        /// </summary>
        public static string GetPhieuXuatHangMax(DateTime date)
        {
            // Only the day of NgayXuat counts. MAX compares the codes as text, and a day with no
            // voucher gives "".
            return GiaTriDau("", "SELECT MAX(MaXuatHang) FROM XuatHang WHERE DATE(NgayXuat)=DATE(@NgayXuat)",
                new SqlParameter("NgayXuat", date)).ToString();
        }

        public static DataTable GetXuatHang_TheoNgayXuat(DateTime date)
        {
            // Vouchers are ordered by code, with ID breaking ties.
            return DBcommon.GetDataTable_SQL("SELECT * FROM XuatHang WHERE DATE(NgayXuat)=DATE(@NgayXuat) ORDER BY MaXuatHang, ID_XuatHang",
                new SqlParameter("NgayXuat", date));
        }

        public static DataTable GetData_XuatHang_BaoCaoXuatHang_TongQuan(DateTime date)
        {
            // Returns exactly the same rows as GetXuatHang_TheoNgayXuat.
            return GetXuatHang_TheoNgayXuat(date);
        }

        /// <summary>
        /// Các phiếu của khách hàng trong năm, thêm cột Year, Month, Day của ngày xuất.
        /// </summary>
        public static DataTable GetXuatHang_TheoMaKhachHang(string maKhachHang, int nam)
        {
            // Adds Year, Month and Day taken from NgayXuat. A voucher dated 15 January gives Month
            // 1 and Day 15.
            return DBcommon.GetDataTable_SQL("SELECT *, YEAR(NgayXuat) AS Year, MONTH(NgayXuat) AS Month, DAY(NgayXuat) AS Day FROM XuatHang"
                + " WHERE MaKhachHang=@MaKhachHang AND YEAR(NgayXuat)=@Nam ORDER BY NgayXuat, ID_XuatHang",
                new SqlParameter("MaKhachHang", maKhachHang), new SqlParameter("Nam", nam));
        }

        /// <summary>
        /// Một dòng: tổng ThanhToan và PhiVanChuyen của khách hàng trong năm, 0 khi không có phiếu.
        /// </summary>
        public static DataTable GetData_Sum_ThanhToanAndPhiVC(string maKhachHang, int nam)
        {
            // An aggregate without GROUP BY returns one row. COALESCE turns the sum over no
            // vouchers into 0, and CAST makes both columns double.
            return DBcommon.GetDataTable_SQL("SELECT CAST(COALESCE(SUM(ThanhToan),0) AS DOUBLE) AS ThanhToan,"
                + " CAST(COALESCE(SUM(PhiVanChuyen),0) AS DOUBLE) AS PhiVanChuyen FROM XuatHang WHERE MaKhachHang=@MaKhachHang AND YEAR(NgayXuat)=@Nam",
                new SqlParameter("MaKhachHang", maKhachHang), new SqlParameter("Nam", nam));
        }

        public static void Update_TenKhachHang(string maKhachHang, string tenKhachHang)
        {
            // Rewrites the stored name on every voucher of the customer, in every year, because
            // each voucher keeps its own copy of TenKhachHang.
            DBcommon.ExecuteNonQuery_SQL("UPDATE XuatHang SET TenKhachHang=@TenKhachHang WHERE MaKhachHang=@MaKhachHang",
                new SqlParameter("TenKhachHang", tenKhachHang), new SqlParameter("MaKhachHang", maKhachHang));
        }
        #endregion
    }
}
