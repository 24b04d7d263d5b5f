using System;
using System.Data;
using System.Data.SqlClient;

namespace Library.Business
{
    public class CongNoKhachHang
    {
        /// <summary>
        /// Mỗi khách hàng một dòng cho năm nam: STT và mô tả loại khách hàng, nợ đầu kỳ, tiền hàng,
        /// phí vận chuyển, tiền đã thanh toán khi xuất và tiền trả nợ cũ; không có NULL.
        /// </summary>
        public static DataTable Get_uc_BaoCaoCongNo_Chung(int nam)
        {
            return DBcommon.GetDataTable_SQL("SELECT k.MaKhachHang, k.TenKhachHang, COALESCE(l.STT,0) AS STT,"
                + " COALESCE(l.MoTaLoaiKhachHang,'') AS MoTaLoaiKhachHang,"
                + " CAST(COALESCE((SELECT SUM(d.SoDuDauKy) FROM KhachHang_DauKy d WHERE d.MaKhachHang=k.MaKhachHang AND d.Nam=@Nam),0) AS DOUBLE) AS NoDauKy,"
                + " CAST(COALESCE((SELECT SUM(c.SoLuong*c.DonGia) FROM XuatHangChiTiet c JOIN XuatHang x ON x.ID_XuatHang=c.ID_XuatHang"
                + "   WHERE x.MaKhachHang=k.MaKhachHang AND YEAR(x.NgayXuat)=@Nam),0) AS DOUBLE) AS TongTienToaHang,"
                + " CAST(COALESCE((SELECT SUM(x.PhiVanChuyen) FROM XuatHang x WHERE x.MaKhachHang=k.MaKhachHang AND YEAR(x.NgayXuat)=@Nam),0) AS DOUBLE) AS PhiVanChuyen,"
                + " CAST(COALESCE((SELECT SUM(x.ThanhToan) FROM XuatHang x WHERE x.MaKhachHang=k.MaKhachHang AND YEAR(x.NgayXuat)=@Nam),0) AS DOUBLE) AS ThanhToan,"
                + " CAST(COALESCE((SELECT SUM(t.SoTienTra) FROM KhachHang_TraNo t WHERE t.MaKhachHang=k.MaKhachHang AND YEAR(t.NgayTra)=@Nam),0) AS DOUBLE) AS TraNoCu"
                + " FROM KhachHang k LEFT JOIN LoaiKhachHang l ON l.LoaiKhachHang=k.LoaiKhachHang ORDER BY STT, k.MaKhachHang",
                new SqlParameter("Nam", nam));
        }
    }
}
