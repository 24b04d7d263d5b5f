/*
 * Builds one year of stock and customer-debt data through the controllers, then checks the stock
 * summaries, the debt reports and the year-end carry-over against hand-worked figures. LuuNam2026
 * is the shared setup that every test calls before it queries anything. It relies on the
 * base-class helpers for units, products, customers and slips. The year-end test also relies on
 * the working year starting at the current calendar year and moving forward by one after the
 * close.
 */
using System;
using System.Data;
using Library.Business;
using Library.Controller;
using Xunit;

namespace Library.Tests
{
    /// <summary>Stock, customer debt and year-end close.</summary>
    public class TongHopTests : CoSoDuLieu
    {
        /// <summary>
        /// These two dates are reused as query dates, so the daily stock test lands exactly on the
        /// receipt day and on the sale day.
        /// </summary>
        private static readonly DateTime NgayNhap = new DateTime(2026, 3, 1);
        private static readonly DateTime NgayBan = new DateTime(2026, 6, 15);

        /// <summary>Product H1 in CAY (25 kg each), opening 100, 2 BO received, 30 CAY sold, 5 CAY
        /// returned later; a 2025 sale. Customer A: opening debt 1,000,000, 22.5 KG of H2 at 20,000,
        /// shipping 50,000, paid 300,000, repaid 200,000; customer C: opening debt only; D: nothing.</summary>
        private void LuuNam2026()
        {
            LuuDVT();
            // One BO converts to 10 CAY, so the 2 BO received below count as 20 CAY of stock.
            Controller_DVTHoanDoi.doSAVE(Them(Luoi("DVTHoanDoi"), "MaDVT_GOC", "BO", "MaDVT_HOANDOI", "CAY", "HeSo", 10).Table);
            Controller_LoaiKhachHang.doSAVE(Them(Luoi("LoaiKhachHang"), "LoaiKhachHang", 2, "STT", 1, "MoTaLoaiKhachHang", "Bán sỉ").Table);
            LuuHangHoa("H1", "Thép 10", "CAY", 25, 1);
            LuuHangHoa("H2", "Thép cuộn", "KG", 1, 2);
            LuuKhachHang("A", "Anh Ba", 2);
            LuuKhachHang("C", "Cô Năm", 2);
            LuuKhachHang("D", "Dì Sáu", 2);

            // Rows are addressed by position: the assertions expect row 0 here to be H1, and rows
            // 0 and 1 below to be A and C.
            DataTable dauKy = Controller_HangHoa_DauKy.GetData_HangHoaDauKy(2026);
            dauKy.Rows[0]["TonDauKy"] = 100;
            Controller_HangHoa_DauKy.doSAVE(dauKy);
            DataTable no = Controller_KhachHang_DauKy.GetData_KhachHangDauKy(2026);
            no.Rows[0]["SoDuDauKy"] = 1000000;
            no.Rows[1]["SoDuDauKy"] = 500000;
            Controller_KhachHang_DauKy.doSAVE(no);

            int idNhap = LuuPhieuNhap(NgayNhap);
            DataTable nhap = Controller_NhapHangChiTiet.GetDataForNhapHangChiTiet(idNhap);
            // AcceptChanges marks the loaded rows as unchanged, so the edits below are saved as
            // modifications of the existing line.
            nhap.AcceptChanges();
            nhap.Rows[0]["SoLuong"] = 2;
            nhap.Rows[0]["MaDVT"] = "BO";
            Controller_NhapHangChiTiet.doSAVE(idNhap, nhap);

            // Slip A is 22.5 KG of H2 at 20,000 = 450,000, plus 50,000 shipping, which gives a
            // 500,000 bill with 300,000 paid on it.
            int idA = LuuPhieuXuat("A", "Anh Ba", NgayBan, 300000, 50000);
            LuuDongXuat(idA, "H1", 30, 0, "CAY");
            LuuDongXuat(idA, "H2", 10, 20000, "KG");
            LuuDongXuat(idA, "H2", 12.5, 20000, "KG");
            // The trailing true marks this 5 CAY line as returned goods. The next slip is dated
            // 2025, so it lies outside every 2026 figure.
            LuuDongXuat(LuuPhieuXuat("D", "Dì Sáu", new DateTime(2026, 7, 1), 0, 0), "H1", 5, 0, "CAY", true);
            LuuDongXuat(LuuPhieuXuat("D", "Dì Sáu", new DateTime(2025, 12, 31), 0, 0), "H1", 7, 0, "CAY");
            // The 200,000 repayment falls on 1 July, after NgayBan, so the same-day debt view
            // leaves it out.
            Controller_KhachHang_TraNo.doSAVE(Them(Luoi("KhachHang_TraNo"), "NgayTra", new DateTime(2026, 7, 1),
                "MaKhachHang", "A", "SoTienTra", 200000, "GhiChu", "").Table);
        }

        [Fact]
        public void TonKho_ChungVaTrongNgay()
        {
            LuuNam2026();
            DataRow chung = Controller_TonKho.GetTonKho_Chung(2026).Rows[0];
            // Expected: 100 + 20 received − 30 sold = 90, with neither the returned 5 CAY nor the
            // 2025 sale of 7 entering; 90 × 25 kg = 2,250.
            Assert.Equal(new object[] { 100.0, 20.0, 30.0, 90.0, 2250.0 },
                new[] { chung["TonDauKy"], chung["PS_Nhap"], chung["PS_Xuat"], chung["TonCuoiKy"], chung["QuyDoiRaKg"] });

            DataRow ngayNhap = Controller_TonKho.GetTonKho_TrongNgay(NgayNhap).Rows[0];
            Assert.Equal(new object[] { 100.0, 20.0, 0.0, 120.0 },
                new[] { ngayNhap["TonDauNgay"], ngayNhap["PS_Nhap"], ngayNhap["PS_Xuat"], ngayNhap["TonCuoiNgay"] });
            DataRow ngayBan = Controller_TonKho.GetTonKho_TrongNgay(NgayBan).Rows[0];
            // The sale day opens at the receipt day's closing balance of 120.
            Assert.Equal(new object[] { 120.0, 0.0, 30.0, 90.0, 2250.0 },
                new[] { ngayBan["TonDauNgay"], ngayBan["PS_Nhap"], ngayBan["PS_Xuat"], ngayBan["TonCuoiNgay"], ngayBan["QuyDoiRaKg"] });
        }

        [Fact]
        public void CongNo_SoTienNoTongHopVaChiTiet()
        {
            LuuNam2026();
            // For A, the opening debt and the year-end balance coincide, because the year's net
            // movement is 500,000 − 300,000 − 200,000 = 0.
            Assert.Equal(1000000, Controller_CongNo.GetSoTienNo("A", 2026));
            Assert.Equal(500000, Controller_CongNo.GetSoTienNo("C", 2026));

            DataTable chung = Controller_CongNo.GetCongNoKhachHangChung(2026);
            // Only A and C are expected; D has no opening debt and only zero-priced slips.
            Assert.Equal(2, chung.Rows.Count);
            // The type label joins STT 1, zero-padded to two digits, with the type description.
            Assert.Equal("01 - Bán sỉ", chung.Rows[0]["MoTaLoaiKhachHang"]);
            Assert.Equal(1000000.0, chung.Rows[0][Controller_CongNo.fn_ConLai]);
            Assert.Equal(500000.0, chung.Rows[1][Controller_CongNo.fn_ConLai]);

            DataRow ngay = Controller_CongNo.GetCongNoKhachHang(NgayBan).Select("MaKhachHang='A'")[0];
            // The same-day view counts 450,000 of goods plus 50,000 shipping, and 500,000 −
            // 300,000 paid leaves 200,000, without the opening debt.
            Assert.Equal(500000.0, ngay[Controller_CongNo.fn_TongTienToaHang]);
            Assert.Equal(200000.0, ngay[Controller_CongNo.fn_ConLai]);

            DataTable chiTiet = Controller_CongNo.GetCongNoChiTiet_MaKhachHang("A", 2026);
            Assert.Equal(2, chiTiet.Rows.Count);
            Assert.Equal("Mua hàng", chiTiet.Rows[0]["MaXuatHang"]);
            // The running debt after the purchase is 1,000,000 + 500,000 − 300,000 = 1,200,000;
            // after the 200,000 repayment it is 1,000,000.
            Assert.Equal(1200000.0, chiTiet.Rows[0][Controller_CongNo.fn_NoLuyKe]);
            Assert.Equal("Trả nợ", chiTiet.Rows[1]["MaXuatHang"]);
            Assert.Equal(1000000.0, chiTiet.Rows[1][Controller_CongNo.fn_NoLuyKe]);
        }

        [Fact]
        public void KetChuyen_GhiDauKyNamSau()
        {
            Assert.Equal(DateTime.Now.Year, Controller_CauHinh.GetNamLamViec());
            LuuNam2026();
            Assert.True(Controller_KetChuyen.KetChuyen(2026));
            // A repeated close still returns true, and the row counts below show it does not
            // duplicate the 2027 rows.
            Assert.True(Controller_KetChuyen.KetChuyen(2026));
            Assert.Equal(2L, GiaTri("SELECT COUNT(*) FROM KhachHang_DauKy WHERE Nam=2027"));
            Assert.Equal(2L, GiaTri("SELECT COUNT(*) FROM HangHoa_DauKy WHERE Nam=2027"));
            Assert.Equal(1000000, Cls_KhachHang.GetNoDauKy("A", 2027));
            Assert.Equal(500000, Cls_KhachHang.GetNoDauKy("C", 2027));
            Assert.Equal(90, Cls_HangHoa_DauKy.GetSoDuDauKy("H1", 2027));
            // H2 had no opening stock and no receipts, so selling 22.5 KG carries a negative
            // balance into 2027.
            Assert.Equal(-22.5, Cls_HangHoa_DauKy.GetSoDuDauKy("H2", 2027));
            Assert.Equal(2027, Controller_CauHinh.GetNamLamViec());
        }
    }
}
