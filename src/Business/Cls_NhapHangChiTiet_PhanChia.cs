/*
 * Maps NhapHangChiTiet_PhanChia, which splits a goods-in line into numbered pieces (SoThuTu), each
 * with a weight and an ID_XuatHang. That ID is -1 while the piece is unsold and otherwise points
 * to the issuing voucher. Both queries return pieces through one shared joined view.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace Library.Business
{
    public class Cls_NhapHangChiTiet_PhanChia : Cls_BangDuLieu
    {
        public Cls_NhapHangChiTiet_PhanChia() : base("NhapHangChiTiet_PhanChia", "ID_NHPC", true) { }

        /// <summary>
        /// The inner JOINs from piece to line to voucher drop pieces whose line or voucher is
        /// missing. The LEFT JOIN to XuatHang keeps unsold pieces, since -1 matches no voucher, and
        /// leaves their NgayXuat and TenKhachHang null.
        /// </summary>
        private const string SQL_View = "SELECT n.ID_NhapHang, n.NgayNhap, n.MaNhapHang, p.ID_NHPC, p.ID_NhapHangCT, p.SoThuTu,"
            + " p.TrongLuong, p.ID_XuatHang, x.NgayXuat, x.TenKhachHang FROM NhapHangChiTiet_PhanChia p"
            + " JOIN NhapHangChiTiet c ON c.ID_NhapHangCT=p.ID_NhapHangCT JOIN NhapHang n ON n.ID_NhapHang=c.ID_NhapHang"
            + " LEFT JOIN XuatHang x ON x.ID_XuatHang=p.ID_XuatHang";

        #region ---------- Thuộc tính --------
        public int ID_NHPC { get; set; }
        public int ID_NhapHangCT { get; set; }
        public int SoThuTu { get; set; }
        public double TrongLuong { get; set; }
        /// <summary>
        /// Starts at -1, so a piece inserted without setting ID_XuatHang counts as unsold.
        /// </summary>
        public int ID_XuatHang { get; set; } = -1;
        public int ID_NHPC_find { get; set; }
        #endregion

        #region ---------- Truy vấn --------
        public static bool Exits_Key(string id_NHPC)
        {
            // COUNT returns one row, so the result is true exactly when a piece has that ID.
            return Convert.ToInt32(GiaTriDau(0, "SELECT COUNT(*) FROM NhapHangChiTiet_PhanChia WHERE ID_NHPC=@ID_NHPC",
                new SqlParameter("ID_NHPC", id_NHPC))) > 0;
        }

        /// <summary>
        /// Các cây còn lại (ID_XuatHang = -1) của sản phẩm.
        /// </summary>
        public static DataTable GetView_HangPhanChia_ConLai(string maHangHoa)
        {
            // Only pieces still marked -1, across every voucher line of the product, in SoThuTu
            // order.
            return DBcommon.GetDataTable_SQL(SQL_View + " WHERE c.MaHangHoa=@MaHangHoa AND p.ID_XuatHang=-1 ORDER BY p.SoThuTu",
                new SqlParameter("MaHangHoa", maHangHoa));
        }

        /// <summary>
        /// Các cây đã bán của phiếu nhập, kèm ngày xuất và khách hàng.
        /// </summary>
        public static DataTable GetView_HangPhanChia_DaBan_By_ID_NhapHang(int idNhapHang)
        {
            // The opposite filter, for one goods-in voucher: pieces that carry an ID_XuatHang.
            return DBcommon.GetDataTable_SQL(SQL_View + " WHERE n.ID_NhapHang=@ID_NhapHang AND p.ID_XuatHang<>-1 ORDER BY p.SoThuTu",
                new SqlParameter("ID_NhapHang", idNhapHang));
        }
        #endregion
    }
}
