/*
 * Maps NhapHang goods-in vouchers, whose ID_NhapHang the database numbers, and finds the highest
 * voucher code used on a given day.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace Library.Business
{
    public class Cls_NhapHang : Cls_BangDuLieu
    {
        public Cls_NhapHang() : base("NhapHang", "ID_NhapHang", true) { }

        #region ---------- Thuộc tính --------
        public int ID_NhapHang { get; set; }
        public string MaNhapHang { get; set; }
        public DateTime NgayNhap { get; set; }
        public string GhiChu { get; set; }
        public int ID_NhapHang_find { get; set; }
        #endregion

        #region ---------- Truy vấn --------
        /// <summary>
        /// Số phiếu nhập lớn nhất của ngày, "" khi ngày đó chưa có phiếu.
        /// </summary>
        public static string GetPhieuNhapHangMax(DateTime date)
        {
            // DATE() on both sides compares only the day, so the time of day is ignored. MAX
            // compares the codes as text. A day with no voucher gives NULL, which becomes "".
            return GiaTriDau("", "SELECT MAX(MaNhapHang) FROM NhapHang WHERE DATE(NgayNhap)=DATE(@NgayNhap)",
                new SqlParameter("NgayNhap", date)).ToString();
        }
        #endregion
    }
}
