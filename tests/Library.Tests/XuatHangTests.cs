/*
 * Exercises the sales-slip workflow from end to end: slip numbering and payment fields, saving
 * lines with edits and deletes, and the text and totals that the sales reports build. Each test
 * stores data through the base-class helpers and the controllers. It then reads the data back
 * through the report methods and compares exact strings and figures. LuuNgayBan is the setup for
 * the report test. It puts two slips on one day and a third on the next day, so the date filters
 * and the per-slip numbering show up in the results.
 */
using System;
using System.Data;
using Library.Business;
using Library.Controller;
using Xunit;

namespace Library.Tests
{
    /// <summary>Sales slips, their lines and sales reports.</summary>
    public class XuatHangTests : CoSoDuLieu
    {
        private static readonly DateTime Ngay = new DateTime(2026, 6, 15);

        [Fact]
        public void PhieuXuat_GiuSoPhieuVaPhiVanChuyen()
        {
            // Numbering counts per calendar date. Saving a slip at 9:00 moves that day's next
            // number to PX002, while the following day starts again at PX001.
            Assert.Equal("PX001", Controller_XuatHang.GetPhieuXuatHangNew(Ngay));
            int id = LuuPhieuXuat("A", "Anh Ba", Ngay.AddHours(9), 300000, 50000);
            Assert.Equal("PX002", Controller_XuatHang.GetPhieuXuatHangNew(Ngay));
            Assert.Equal("PX001", Controller_XuatHang.GetPhieuXuatHangNew(Ngay.AddDays(1)));
            DataRow dr = Cls_XuatHang.getDataTable_My(id).Rows[0];
            Assert.Equal("PX001", dr["MaXuatHang"]);
            Assert.Equal(50000, dr["PhiVanChuyen"]);
            Assert.Equal(300000, Controller_XuatHang.GetThanhToan(id));
            // An ID with no slip yields a payment of 0.
            Assert.Equal(0, Controller_XuatHang.GetThanhToan(id + 1));

            DataTable dt = Luoi("XuatHang");
            // The row's ID is changed before saving, yet the next assertions show the new figures
            // landing on slip id, so the ID edit does not redirect the update.
            dt.Rows[0]["ID_XuatHang"] = id + 10;
            dt.Rows[0]["ThanhToan"] = 350000;
            dt.Rows[0]["PhiVanChuyen"] = 60000;
            Controller_XuatHang.doCHECK(dt);
            Assert.True(Controller_XuatHang.doSAVE(dt));
            Assert.Equal(350000, Controller_XuatHang.GetThanhToan(id));
            Assert.Equal(60000, Cls_XuatHang.getDataTable_My(id).Rows[0]["PhiVanChuyen"]);

            dt = Luoi("XuatHang");
            Them(dt, "ID_XuatHang", id, "NgayXuat", Ngay);
            // Adding a row whose ID already exists makes doCHECK throw an Exception.
            Assert.Throws<Exception>(() => Controller_XuatHang.doCHECK(dt));
            // RejectChanges drops the added row and leaves the loaded slip. That slip is then
            // deleted and saved, so the table ends up empty.
            dt.RejectChanges();
            dt.Rows[0].Delete();
            Controller_XuatHang.doSAVE(dt);
            Assert.Equal(0, Luoi("XuatHang").Rows.Count);
        }

        [Fact]
        public void DongXuat_LuuSuaXoaVaTongTien()
        {
            int id = LuuPhieuXuat("A", "Anh Ba", Ngay, 0, 0);
            DataTable dt = Cls_XuatHangChiTiet.GetXuatHangChiTiet_SortMaHangHoa(id);
            // The expected total is 10 × 20,000 + 3 × 50,000 = 350,000.
            Them(dt, "ID_XuatHang", id, "MaHangHoa", "H1", "SoLuong", 10, "DonGia", 20000, "MaDVT", "KG", "HangTraLai", false);
            Them(dt, "ID_XuatHang", id, "MaHangHoa", "H2", "SoLuong", 3, "DonGia", 50000, "MaDVT", "CAY", "HangTraLai", false);
            Controller_XuatHangChiTiet.doCHECK(dt);
            Assert.True(Controller_XuatHangChiTiet.doSAVE(dt));
            Assert.Equal(350000, Cls_XuatHangChiTiet.GetTongTienToaHang(id));

            dt = Luoi("SELECT * FROM XuatHangChiTiet ORDER BY ID_XuatHang_CT");
            // Line IDs start at 1 and follow insert order.
            Assert.Equal(1, dt.Rows[0]["ID_XuatHang_CT"]);
            Assert.Equal(2, dt.Rows[1]["ID_XuatHang_CT"]);
            // Once the second line is deleted, the total becomes 12.5 × 20,000 = 250,000.
            dt.Rows[0]["SoLuong"] = 12.5;
            dt.Rows[1].Delete();
            Controller_XuatHangChiTiet.doCHECK(dt);
            Controller_XuatHangChiTiet.doSAVE(dt);
            Assert.Equal(250000, Cls_XuatHangChiTiet.GetTongTienToaHang(id));
            Assert.Equal(250000, Controller_XuatHangChiTiet.GetTongTienToaHang("A", 2026));
            // All of A's lines are dated 2026, so filtering on 2025 gives 0.
            Assert.Equal(0, Controller_XuatHangChiTiet.GetTongTienToaHang("A", 2025));
        }

        [Fact]
        public void BaoCaoNgay_ChuaGhiGiaVaTraDu()
        {
            LuuDVT();
            LuuHangHoa("H1", "Thép 10", "CAY", 7.5, 1);
            // A slip priced at 0 gets the "(Chưa ghi giá)" suffix in its header.
            LuuDongXuat(LuuPhieuXuat("A", "Anh Ba", Ngay, 0, 0), "H1", 3, 0, "CAY");
            LuuDongXuat(LuuPhieuXuat("C", "Cô Năm", Ngay, 200000, 0), "H1", 3, 50000, "CAY");
            DataTable dt = Controller_XuatHangChiTiet.GetBaoCao_DataXuatHangChiTiet_NgayXuat(Ngay);
            Assert.Equal("01 - Anh Ba (Chưa ghi giá)", dt.Rows[0][Controller_XuatHangChiTiet.fn_STT]);
            // C paid 200,000 against a bill of 3 × 50,000 = 150,000. The header then shows only
            // the paid amount with thousands separators, and the owing flag is false.
            Assert.Equal("02 - Cô Năm  |====> Đã thanh toán:200,000", dt.Rows[1][Controller_XuatHangChiTiet.fn_STT]);
            Assert.Equal(false, dt.Rows[1][Controller_XuatHangChiTiet.fn_TinhTrang_ConNo]);
        }

        /// <summary>Slip A: 10 + 12.5 KG at 20,000, a returned line, shipping 50,000, paid 300,000;
        /// slip B of a retail customer; a later slip of A.</summary>
        private void LuuNgayBan(out int idA, out int idB)
        {
            LuuDVT();
            DataTable loai = Luoi("LoaiKhachHang");
            Them(loai, "LoaiKhachHang", 1, "STT", 1, "MoTaLoaiKhachHang", "Bán lẻ");
            Them(loai, "LoaiKhachHang", 2, "STT", 2, "MoTaLoaiKhachHang", "Bán sỉ");
            Controller_LoaiKhachHang.doSAVE(loai);
            // The bracketed part of this name is dropped in the sales log, which leaves a trailing
            // space.
            LuuHangHoa("H1", "Thép 10 [cuộn]", "KG", 1, 1);
            LuuHangHoa("H2", "Thép 12", "CAY", 9, 2);
            LuuKhachHang("A", "Anh Ba", 2);
            LuuKhachHang("B", "Khách lẻ", 1);
            idA = LuuPhieuXuat("A", "Anh Ba", Ngay, 300000, 50000);
            LuuDongXuat(idA, "H1", 10, 20000, "KG");
            // The trailing true marks this line as returned goods.
            LuuDongXuat(idA, "H2", 2, 0, "CAY", true);
            LuuDongXuat(idA, "H1", 12.5, 20000, "KG");
            // B pays exactly 5 × 21,000 = 105,000, so nothing is owed.
            idB = LuuPhieuXuat("B", "Khách lẻ", Ngay, 105000, 0);
            LuuDongXuat(idB, "H1", 5, 21000, "KG");
            // A's next-day slip of 1 × 1,000 is unpaid. It falls outside the single-day reports
            // but inside the two-day log.
            int idSau = LuuPhieuXuat("A", "Anh Ba", Ngay.AddDays(1), 0, 0);
            LuuDongXuat(idSau, "H2", 1, 1000, "CAY");
        }

        [Fact]
        public void BaoCaoBanHang()
        {
            LuuNgayBan(out int idA, out int idB);

            DataTable ct = Controller_XuatHangChiTiet.GetBaoCao_DataXuatHangChiTiet(idA);
            Assert.Equal(2, ct.Rows.Count);
            // The two H1 lines merge into one row: the quantities are joined with +, the line
            // count appears as "(2b)", followed by the sum 22.5 and the unit name; 22.5 × 20,000 =
            // 450,000.
            Assert.Equal("10 + 12.5 (2b) = 22.5 Kilogam", ct.Rows[0][Controller_XuatHangChiTiet.fn_Value]);
            Assert.Equal(450000, ct.Rows[0][Controller_XuatHangChiTiet.fn_ThanhTien]);
            // The returned line is tagged "[Trả lại]" and stays a separate row.
            Assert.Equal("2[Trả lại] Cây", ct.Rows[1][Controller_XuatHangChiTiet.fn_Value]);

            DataTable ngay = Controller_XuatHangChiTiet.GetBaoCao_DataXuatHangChiTiet_NgayXuat(Ngay);
            Assert.Equal(3, ngay.Rows.Count);
            // A's header works out 450,000 + 50,000 shipping − 300,000 paid = 200,000 still owed.
            Assert.Equal("01 - Anh Ba  |====> Đã thanh toán:300,000,  Còn nợ: 200,000", ngay.Rows[0][Controller_XuatHangChiTiet.fn_STT]);
            // Rows 0 and 1 belong to A (the merged H1 and the return), and both carry the owing
            // flag; row 2 is B's single line.
            Assert.Equal(true, ngay.Rows[1][Controller_XuatHangChiTiet.fn_TinhTrang_ConNo]);
            Assert.Equal("02 - Khách lẻ (Đã thanh toán xong)", ngay.Rows[2][Controller_XuatHangChiTiet.fn_STT]);
            Assert.Equal(false, ngay.Rows[2][Controller_XuatHangChiTiet.fn_TinhTrang_ConNo]);

            DataTable trongNgay = Controller_XuatHangChiTiet.GetBaoCao_XuatHangTrongNgay(Ngay);
            Assert.Equal(2, trongNgay.Rows.Count);
            // Lines are grouped per product across slips, and each line is listed with its
            // customer; 10 + 12.5 + 5 = 27.5 and 450,000 + 105,000 = 555,000.
            Assert.Equal("10 Kilogam (Anh Ba) + 12.5 Kilogam (Anh Ba) + 5 Kilogam (Khách lẻ)", trongNgay.Rows[0][Controller_XuatHangChiTiet.fn_Value]);
            Assert.Equal(27.5, trongNgay.Rows[0]["SoLuong"]);
            Assert.Equal(555000, trongNgay.Rows[0][Controller_XuatHangChiTiet.fn_ThanhTien]);
            Assert.Equal("Kilogam", trongNgay.Rows[0]["TenDVT"]);

            DataTable nhatKy = Controller_XuatHangChiTiet.GetBaoCaoNhatKyBanHangTheoMaKhachHang("A", Ngay, Ngay.AddDays(1));
            Assert.Equal(3, nhatKy.Rows.Count);
            Assert.Equal("10 + 12.5 (2b) = 22.5 Kilogam", nhatKy.Rows[0][Controller_XuatHangChiTiet.fn_Value]);
            Assert.Equal("Thép 10 ", nhatKy.Rows[0]["TenHangHoa"]);
            // STT restarts for each slip: the two rows of day one are 1 and 2, and the next-day
            // slip starts again at 1.
            Assert.Equal(new object[] { 1, 2, 1 }, new[] { nhatKy.Rows[0]["STT"], nhatKy.Rows[1]["STT"], nhatKy.Rows[2]["STT"] });
            Assert.Equal(200000.0, Convert.ToDouble(nhatKy.Rows[0][Controller_XuatHangChiTiet.fn_ConNoLai]));

            DataTable tongQuan = Controller_XuatHang.GeBaoCaoXuatHang_TongQuan(Ngay);
            Assert.Equal(2, tongQuan.Rows.Count);
            // STT comes back typed as short.
            Assert.Equal((short)2, tongQuan.Rows[1]["STT"]);
            // TongTienToaHang holds the goods only (450,000), while NoConLai includes shipping
            // (500,000 − 300,000). NoLuyKe 1,000 equals A's unpaid next-day slip, and TongNo is
            // 200,000 + 1,000.
            Assert.Equal(450000.0, tongQuan.Rows[0]["TongTienToaHang"]);
            Assert.Equal(200000.0, tongQuan.Rows[0]["NoConLai"]);
            Assert.Equal(1000.0, tongQuan.Rows[0]["NoLuyKe"]);
            Assert.Equal(201000.0, tongQuan.Rows[0]["TongNo"]);
            // B paid in full and has no later slips, so both debt figures are 0.
            Assert.Equal(0.0, tongQuan.Rows[1]["NoLuyKe"]);
            Assert.Equal(0.0, tongQuan.Rows[1]["TongNo"]);
            Assert.Equal(2, Controller_XuatHang.GetBaoCaoBanHang_Stand(Ngay).Rows.Count);
        }
    }
}
