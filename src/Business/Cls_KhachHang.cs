/*
 * Maps KhachHang customers keyed by a code the caller gives, with updates split like products:
 * doUpdate writes everything but Hidden, and doUpdateHidden writes only Hidden. It also lists
 * customers, checks a code, and reads a customer's opening debt for a year.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace Library.Business
{
    public class Cls_KhachHang : Cls_BangDuLieu
    {
        public Cls_KhachHang() : base("KhachHang", "MaKhachHang", false) { }

        #region ---------- Thuộc tính --------
        public string MaKhachHang { get; set; }
        public string TenKhachHang { get; set; }
        public string DiaChi { get; set; }
        public string DienThoai { get; set; }
        public int LoaiKhachHang { get; set; }
        public double NoDauKy { get; set; }
        public bool Hidden { get; set; }
        public string MaKhachHang_find { get; set; }
        #endregion

        #region ---------- Cập nhật --------
        /// <summary>
        /// Ghi mọi cột trừ Hidden, do doUpdateHidden ghi.
        /// </summary>
        public override void doUpdate()
        {
            // MaKhachHang passes the filter, so CapNhat then copies the new code into
            // MaKhachHang_find.
            CapNhat(c => c != "Hidden");
        }

        public void doUpdateHidden()
        {
            // The key is not written here, so MaKhachHang_find must already match the row.
            CapNhat(c => c == "Hidden");
        }
        #endregion

        #region ---------- Truy vấn --------
        public static DataTable getDataTable_My()
        {
            return DBcommon.GetDataTable_SQL("SELECT * FROM KhachHang ORDER BY MaKhachHang");
        }

        public static DataTable getDataTable_My(string maKhachHang)
        {
            return DBcommon.GetDataTable_SQL("SELECT * FROM KhachHang WHERE MaKhachHang=@MaKhachHang", new SqlParameter("MaKhachHang", maKhachHang));
        }

        public static bool Exits_Key(string maKhachHang)
        {
            // True when at least one row has the code.
            return getDataTable_My(maKhachHang).Rows.Count > 0;
        }

        /// <summary>
        /// Số dư đầu kỳ của khách hàng trong năm (KhachHang_DauKy), 0 khi không có.
        /// </summary>
        public static double GetNoDauKy(string maKhachHang, int nam)
        {
            // Adds up every KhachHang_DauKy row of the customer and year rather than reading the
            // NoDauKy column: rows of 1,000,000 and 500,000 give 1,500,000. No rows makes SUM
            // NULL, which GiaTriDau turns into 0.
            return Convert.ToDouble(GiaTriDau(0, "SELECT SUM(SoDuDauKy) FROM KhachHang_DauKy WHERE MaKhachHang=@MaKhachHang AND Nam=@Nam",
                new SqlParameter("MaKhachHang", maKhachHang), new SqlParameter("Nam", nam)));
        }
        #endregion
    }
}
