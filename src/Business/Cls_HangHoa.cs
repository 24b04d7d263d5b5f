/*
 * Maps HangHoa products keyed by a code the caller gives, and splits updates in two. doUpdate
 * writes every column except ViTriRec, and doUpdateList writes only ViTriRec, so editing a product
 * and reordering the list do not overwrite each other. It also reads products alone, joined to
 * their type, or as a unit name.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace Library.Business
{
    public class Cls_HangHoa : Cls_BangDuLieu
    {
        /// <summary>
        /// The key is not auto-numbered, so doInsert writes MaHangHoa and ViTriRec together with
        /// the other columns.
        /// </summary>
        public Cls_HangHoa() : base("HangHoa", "MaHangHoa", false) { }

        #region ---------- Thuộc tính --------
        public string MaHangHoa { get; set; }
        public string TenHangHoa { get; set; }
        public string MaDVT { get; set; }
        public int LoaiHang { get; set; }
        public string MoTaHangHoa { get; set; }
        public double QuyDoiRaKg { get; set; }
        public int ViTriRec { get; set; }
        public string MaHangHoa_find { get; set; }
        #endregion

        #region ---------- Cập nhật --------
        /// <summary>
        /// Ghi mọi cột trừ ViTriRec (vị trí trong danh sách), do doUpdateList ghi.
        /// </summary>
        public override void doUpdate()
        {
            // MaHangHoa passes this filter, so after the write CapNhat copies the possibly renamed
            // code into MaHangHoa_find.
            CapNhat(c => c != "ViTriRec");
        }

        public void doUpdateList()
        {
            // Only ViTriRec is written and the key is not, so MaHangHoa_find must already hold the
            // row's current code.
            CapNhat(c => c == "ViTriRec");
        }
        #endregion

        #region ---------- Truy vấn --------
        public static DataTable getDataTable_My()
        {
            // The list order: ViTriRec first, then the code when positions are equal.
            return DBcommon.GetDataTable_SQL("SELECT * FROM HangHoa ORDER BY ViTriRec, MaHangHoa");
        }

        public static DataTable getDataTable_My(string maHangHoa)
        {
            return DBcommon.GetDataTable_SQL("SELECT * FROM HangHoa WHERE MaHangHoa=@MaHangHoa", new SqlParameter("MaHangHoa", maHangHoa));
        }

        public static DataTable GetView_HangHoa_Has_TenLoaiHangHoa()
        {
            // The LEFT JOIN keeps products whose LoaiHang has no row, with MoTaLoaiHang null.
            return DBcommon.GetDataTable_SQL("SELECT h.*, l.MoTaLoaiHang FROM HangHoa h"
                + " LEFT JOIN LoaiHang l ON l.LoaiHang=h.LoaiHang ORDER BY h.ViTriRec, h.MaHangHoa");
        }

        /// <summary>
        /// Tên đơn vị tính của sản phẩm, "" khi không có.
        /// </summary>
        public static string GetTenDVT(string maHangHoa)
        {
            // The inner JOIN returns nothing when the product is missing or its MaDVT has no DVT
            // row, and GiaTriDau then gives "". A NULL TenDVT also gives "".
            return GiaTriDau("", "SELECT d.TenDVT FROM HangHoa h JOIN DVT d ON d.MaDVT=h.MaDVT WHERE h.MaHangHoa=@MaHangHoa",
                new SqlParameter("MaHangHoa", maHangHoa)).ToString();
        }
        #endregion
    }
}
