/*
 * Maps NhapHangChiTiet, the lines of a goods-in voucher under a database-numbered ID. It gives an
 * empty table with the line columns, and reads one column of a product's line on a voucher.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace Library.Business
{
    public class Cls_NhapHangChiTiet : Cls_BangDuLieu
    {
        public Cls_NhapHangChiTiet() : base("NhapHangChiTiet", "ID_NhapHangCT", true) { }

        #region ---------- Thuộc tính --------
        public int ID_NhapHangCT { get; set; }
        public int ID_NhapHang { get; set; }
        public string MaHangHoa { get; set; }
        public double SoLuong { get; set; }
        public int DonGia { get; set; }
        public string MaDVT { get; set; }
        public int ID_NhapHangCT_find { get; set; }
        #endregion

        #region ---------- Truy vấn --------
        /// <summary>
        /// Bảng rỗng có đủ các cột của NhapHangChiTiet.
        /// </summary>
        public static DataTable getDataTable_NULL()
        {
            // WHERE 1=0 returns the columns with no rows.
            return DBcommon.GetDataTable_SQL("SELECT * FROM NhapHangChiTiet WHERE 1=0");
        }

        public static double GetSoLuong(int idNhapHang, string maHangHoa)
        {
            // 0 when the voucher has no line for the product.
            return Convert.ToDouble(CotCuaDong("SoLuong", 0, idNhapHang, maHangHoa));
        }

        public static int Get_ID_NhapHangCT(int idNhapHang, string maHangHoa)
        {
            return Convert.ToInt32(CotCuaDong("ID_NhapHangCT", 0, idNhapHang, maHangHoa));
        }

        public static string GetMaDVT(int idNhapHang, string maHangHoa)
        {
            // "" when there is no line, or when MaDVT is NULL.
            return CotCuaDong("MaDVT", "", idNhapHang, maHangHoa).ToString();
        }

        /// <summary>
        /// Một cột của dòng chi tiết (phiếu nhập, sản phẩm); giaTriRong khi không có dòng.
        /// </summary>
        private static object CotCuaDong(string cot, object giaTriRong, int idNhapHang, string maHangHoa)
        {
            // When the product appears on several lines of the voucher, the line with the lowest
            // ID_NhapHangCT is read. cot is only ever one of the three fixed column names above.
            return GiaTriDau(giaTriRong, "SELECT " + cot + " FROM NhapHangChiTiet WHERE ID_NhapHang=@ID_NhapHang AND MaHangHoa=@MaHangHoa ORDER BY ID_NhapHangCT LIMIT 1",
                new SqlParameter("ID_NhapHang", idNhapHang), new SqlParameter("MaHangHoa", maHangHoa));
        }
        #endregion
    }
}
