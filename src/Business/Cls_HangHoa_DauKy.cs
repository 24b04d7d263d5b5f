/*
 * Maps HangHoa_DauKy, a product's opening stock for a year under a database-numbered ID. It reads
 * one year as a joined list, a count per product, or one opening value.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace Library.Business
{
    public class Cls_HangHoa_DauKy : Cls_BangDuLieu
    {
        public Cls_HangHoa_DauKy() : base("HangHoa_DauKy", "ID", true) { }

        #region ---------- Thuộc tính --------
        public int ID { get; set; }
        public string MaHangHoa { get; set; }
        public int Nam { get; set; }
        public double TonDauKy { get; set; }
        public bool Hidden { get; set; }
        public int ID_find { get; set; }
        #endregion

        #region ---------- Truy vấn --------
        public static DataTable GetData_Has_TenHangHoa_And_TenDVT(int nam)
        {
            // The LEFT JOINs keep rows whose product or unit is gone, with the name columns null.
            return DBcommon.GetDataTable_SQL("SELECT k.*, h.TenHangHoa, d.TenDVT FROM HangHoa_DauKy k"
                + " LEFT JOIN HangHoa h ON h.MaHangHoa=k.MaHangHoa LEFT JOIN DVT d ON d.MaDVT=h.MaDVT"
                + " WHERE k.Nam=@Nam ORDER BY h.ViTriRec, k.MaHangHoa", new SqlParameter("Nam", nam));
        }

        public static int Count_MaHang_And_Nam(string maHangHoa, int nam)
        {
            // COUNT always returns one row, so the 0 fallback is not reached. A result above 1
            // means the product has several rows for that year.
            return Convert.ToInt32(GiaTriDau(0, "SELECT COUNT(*) FROM HangHoa_DauKy WHERE MaHangHoa=@MaHangHoa AND Nam=@Nam",
                new SqlParameter("MaHangHoa", maHangHoa), new SqlParameter("Nam", nam)));
        }

        /// <summary>
        /// Tồn đầu kỳ của sản phẩm trong năm, lấy ở dòng ghi sau cùng; 0 khi không có.
        /// </summary>
        public static double GetSoDuDauKy(string maHangHoa, int nam)
        {
            // ORDER BY ID DESC LIMIT 1 keeps only the highest-ID row rather than adding rows up.
            // Rows with ID 5 (40) and ID 9 (55) give 55. No row or a NULL value gives 0.
            return Convert.ToDouble(GiaTriDau(0, "SELECT TonDauKy FROM HangHoa_DauKy WHERE MaHangHoa=@MaHangHoa AND Nam=@Nam ORDER BY ID DESC LIMIT 1",
                new SqlParameter("MaHangHoa", maHangHoa), new SqlParameter("Nam", nam)));
        }
        #endregion
    }
}
