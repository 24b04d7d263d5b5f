using System;
using System.Data;
using System.Data.SqlClient;

namespace Library.Business
{
    public class Cls_XuatHangChiTiet : Cls_BangDuLieu
    {
        public Cls_XuatHangChiTiet() : base("XuatHangChiTiet", "ID_XuatHang_CT", true) { }

        private const string SQL_ChiTiet = " FROM XuatHangChiTiet c JOIN XuatHang x ON x.ID_XuatHang=c.ID_XuatHang"
            + " LEFT JOIN HangHoa h ON h.MaHangHoa=c.MaHangHoa";

        #region ---------- Thuộc tính --------
        public int ID_XuatHang_CT { get; set; }
        public int ID_XuatHang { get; set; }
        public string MaHangHoa { get; set; }
        public double SoLuong { get; set; }
        public int DonGia { get; set; }
        public string MaDVT { get; set; }
        public bool HangTraLai { get; set; }
        public int ID_XuatHang_CT_find { get; set; }
        #endregion

        #region ---------- Tổng tiền --------
        /// <summary>
        /// Tổng SoLuong x DonGia của một phiếu xuất.
        /// </summary>
        public static double GetTongTienToaHang(int idXuatHang)
        {
            return Convert.ToDouble(GiaTriDau(0, "SELECT SUM(SoLuong*DonGia) FROM XuatHangChiTiet WHERE ID_XuatHang=@ID_XuatHang",
                new SqlParameter("ID_XuatHang", idXuatHang)));
        }

        /// <summary>
        /// Tổng tiền hàng các phiếu của khách hàng đến hết ngày date.
        /// </summary>
        public static double GetTongTienToaHang(string maKhachHang, DateTime date)
        {
            return Convert.ToDouble(GiaTriDau(0, "SELECT SUM(c.SoLuong*c.DonGia)" + SQL_ChiTiet
                + " WHERE x.MaKhachHang=@MaKhachHang AND DATE(x.NgayXuat)<=DATE(@NgayXuat)",
                new SqlParameter("MaKhachHang", maKhachHang), new SqlParameter("NgayXuat", date)));
        }

        /// <summary>
        /// Một dòng: ThanhTien, tổng tiền hàng của khách hàng trong năm.
        /// </summary>
        public static DataTable GetData_TongTien(string maKhachHang, int nam)
        {
            return DBcommon.GetDataTable_SQL("SELECT CAST(COALESCE(SUM(c.SoLuong*c.DonGia),0) AS DOUBLE) AS ThanhTien" + SQL_ChiTiet
                + " WHERE x.MaKhachHang=@MaKhachHang AND YEAR(x.NgayXuat)=@Nam",
                new SqlParameter("MaKhachHang", maKhachHang), new SqlParameter("Nam", nam));
        }

        /// <summary>
        /// Mỗi khách hàng một dòng: tổng ThanhToan và PhiVanChuyen các phiếu đến hết ngày date.
        /// </summary>
        public static DataTable GetView_CongNoKhachHang(DateTime date)
        {
            return DBcommon.GetDataTable_SQL("SELECT MaKhachHang, MAX(TenKhachHang) AS TenKhachHang, CAST(SUM(ThanhToan) AS DOUBLE) AS ThanhToan,"
                + " CAST(SUM(PhiVanChuyen) AS DOUBLE) AS PhiVanChuyen FROM XuatHang WHERE DATE(NgayXuat)<=DATE(@NgayXuat)"
                + " GROUP BY MaKhachHang ORDER BY MaKhachHang", new SqlParameter("NgayXuat", date));
        }
        #endregion

        #region ---------- Báo cáo --------
        /// <summary>
        /// Các dòng bán cho khách hàng từ ngày đến ngày, kèm dữ liệu phiếu, ThanhTien của dòng và
        /// ConNoLai của phiếu; theo phiếu rồi theo sản phẩm.
        /// </summary>
        public static DataTable GetPro_NhatKyBanHangTheoMaKH(string maKhachHang, DateTime tuNgay, DateTime denNgay)
        {
            return DBcommon.GetDataTable_SQL("SELECT c.*, h.TenHangHoa, x.MaXuatHang, x.NgayXuat, x.ThanhToan, x.PhiVanChuyen,"
                + " c.SoLuong*c.DonGia AS ThanhTien, (SELECT SUM(t.SoLuong*t.DonGia) FROM XuatHangChiTiet t WHERE t.ID_XuatHang=c.ID_XuatHang)"
                + " + x.PhiVanChuyen - x.ThanhToan AS ConNoLai" + SQL_ChiTiet
                + " WHERE x.MaKhachHang=@MaKhachHang AND DATE(x.NgayXuat) BETWEEN DATE(@TuNgay) AND DATE(@DenNgay)"
                + " ORDER BY x.NgayXuat, c.ID_XuatHang, c.MaHangHoa, c.ID_XuatHang_CT",
                new SqlParameter("MaKhachHang", maKhachHang), new SqlParameter("TuNgay", tuNgay), new SqlParameter("DenNgay", denNgay));
        }

        /// <summary>
        /// Các dòng bán trong ngày, kèm TenHangHoa, TenDVT và TenKhachHang; theo sản phẩm.
        /// </summary>
        public static DataTable GetXuatHangChiTiet_BaoCaoXuatHang(DateTime date)
        {
            return DBcommon.GetDataTable_SQL("SELECT c.*, h.TenHangHoa, d.TenDVT, x.TenKhachHang" + SQL_ChiTiet
                + " LEFT JOIN DVT d ON d.MaDVT=c.MaDVT WHERE DATE(x.NgayXuat)=DATE(@NgayXuat) ORDER BY c.MaHangHoa, c.ID_XuatHang_CT",
                new SqlParameter("NgayXuat", date));
        }

        public static DataTable GetXuatHangChiTiet_SortMaHangHoa(int idXuatHang)
        {
            return DBcommon.GetDataTable_SQL("SELECT c.*, h.TenHangHoa" + SQL_ChiTiet
                + " WHERE c.ID_XuatHang=@ID_XuatHang ORDER BY c.MaHangHoa, c.ID_XuatHang_CT", new SqlParameter("ID_XuatHang", idXuatHang));
        }
        #endregion
    }
}
