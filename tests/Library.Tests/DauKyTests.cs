/*
 * Tests opening stock, opening customer debt and repayments, all kept per year. The GetData_
 * methods build one editable row per goods item or customer for a year, and doSAVE stores the
 * edited balances. The lookups for a year read them back and give 0 for a year with nothing
 * stored.
 */
using System;
using System.Data;
using Library.Business;
using Library.Controller;
using Xunit;

namespace Library.Tests
{
    /// <summary>Opening balances and repayments.</summary>
    public class DauKyTests : CoSoDuLieu
    {
        [Fact]
        public void TonDauKy_TaoDongVaLuu()
        {
            LuuDVT();
            LuuHangHoa("H1", "Thép 10", "CAY", 7.5, 1);
            LuuHangHoa("H2", "Thép 12", "KG", 1, 2);

            DataTable dt = Controller_HangHoa_DauKy.GetData_HangHoaDauKy(2026);
            Assert.Equal(2, dt.Rows.Count);
            Assert.Equal("Thép 10", dt.Rows[0]["TenHangHoa"]);
            Assert.Equal("Cây", dt.Rows[0]["TenDVT"]);
            // Loading the same year again still gives two rows, so no duplicates are added.
            Assert.Equal(2, Controller_HangHoa_DauKy.GetData_HangHoaDauKy(2026).Rows.Count);

            dt.Rows[0]["TonDauKy"] = 100;
            Controller_HangHoa_DauKy.doCHECK(dt);
            Assert.True(Controller_HangHoa_DauKy.doSAVE(dt));
            Assert.Equal(100, Cls_HangHoa_DauKy.GetSoDuDauKy("H1", 2026));
            // Balances are kept per year: 100 set for 2026 reads 0 for 2025.
            Assert.Equal(0, Cls_HangHoa_DauKy.GetSoDuDauKy("H1", 2025));
        }

        [Fact]
        public void NoDauKyKhachHang_TaoDongVaLuu()
        {
            // The customer type is saved first so that its description appears beside each
            // customer.
            Controller_LoaiKhachHang.doSAVE(Them(Luoi("LoaiKhachHang"), "LoaiKhachHang", 2, "STT", 2, "MoTaLoaiKhachHang", "Bán sỉ").Table);
            LuuKhachHang("A", "Anh Ba", 2);
            LuuKhachHang("B", "Chị Tư", 2);

            DataTable dt = Controller_KhachHang_DauKy.GetData_KhachHangDauKy(2026);
            Assert.Equal(2, dt.Rows.Count);
            Assert.Equal("Anh Ba", dt.Rows[0]["TenKhachHang"]);
            Assert.Equal("Bán sỉ", dt.Rows[0]["MoTaLoaiKhachHang"]);
            // As with stock, reloading the year adds no rows.
            Assert.Equal(2, Controller_KhachHang_DauKy.GetData_KhachHangDauKy(2026).Rows.Count);

            dt.Rows[0]["SoDuDauKy"] = 1000000;
            Controller_KhachHang_DauKy.doCHECK(dt);
            Assert.True(Controller_KhachHang_DauKy.doSAVE(dt));
            Assert.Equal(1000000, Cls_KhachHang.GetNoDauKy("A", 2026));
            Assert.Equal(0, Cls_KhachHang.GetNoDauKy("A", 2025));
        }

        [Fact]
        public void TraNo_TongTheoNam()
        {
            DataTable dt = Luoi("KhachHang_TraNo");
            Them(dt, "NgayTra", new DateTime(2026, 2, 1), "MaKhachHang", "A", "SoTienTra", 100000, "GhiChu", "");
            Them(dt, "NgayTra", new DateTime(2026, 5, 1), "MaKhachHang", "A", "SoTienTra", 50000, "GhiChu", "");
            // The third payment falls in 2025, so 2026 sums only the first two: 100000 + 50000 =
            // 150000, from two rows.
            Them(dt, "NgayTra", new DateTime(2025, 12, 31), "MaKhachHang", "A", "SoTienTra", 70000, "GhiChu", "");
            Controller_KhachHang_TraNo.doCHECK(dt);
            Assert.True(Controller_KhachHang_TraNo.doSAVE(dt));
            Assert.Equal(150000, Cls_KhachHang_TraNo.GetTongTienDaTra("A", 2026));
            Assert.Equal(2, Cls_KhachHang_TraNo.GetKhachHang_By_MaKhachHang("A", 2026).Rows.Count);

            dt = Luoi("SELECT * FROM KhachHang_TraNo ORDER BY NgayTra");
            // Ordered by date, row 0 is the 2025 payment and row 1 the 100000 one, now 120000. Row
            // 2 is the 50000 one and is deleted, so 2026 totals 120000 and 2025 keeps 70000.
            dt.Rows[1]["SoTienTra"] = 120000;
            dt.Rows[2].Delete();
            Controller_KhachHang_TraNo.doSAVE(dt);
            Assert.Equal(120000, Cls_KhachHang_TraNo.GetTongTienDaTra("A", 2026));
            Assert.Equal(70000, Cls_KhachHang_TraNo.GetTongTienDaTra("A", 2025));
        }
    }
}
