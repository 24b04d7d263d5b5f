/*
 * Tests goods receipts, their lines and the lots a line is split into. Receipt numbers count per
 * day. The line grid shows one row per goods item, and here only the items given a quantity become
 * stored lines. A lot that carries an issue ID counts as issued, which sets its status and its
 * text in the report.
 */
using System;
using System.Data;
using Library.Business;
using Library.Controller;
using Xunit;

namespace Library.Tests
{
    /// <summary>Goods receipts, their lines and lots.</summary>
    public class NhapHangTests : CoSoDuLieu
    {
        /// <summary>
        /// The date has no time of day, so adding hours keeps receipts on the same day.
        /// </summary>
        private static readonly DateTime Ngay = new DateTime(2026, 4, 10);

        [Fact]
        public void PhieuNhap_DanhSoTheoNgaySuaXoa()
        {
            // PN plus three digits counts the receipts of the same day: none gives PN001 and two
            // give PN003.
            Assert.Equal("PN001", Controller_NhapHang.GetPhieuNhapHangNew(Ngay));
            LuuPhieuNhap(Ngay.AddHours(8));
            int id = LuuPhieuNhap(Ngay.AddHours(15));
            Assert.Equal("PN003", Controller_NhapHang.GetPhieuNhapHangNew(Ngay));
            // The next day has no receipts, so its numbering starts again at PN001.
            Assert.Equal("PN001", Controller_NhapHang.GetPhieuNhapHangNew(Ngay.AddDays(1)));

            DataTable dt = Luoi("SELECT * FROM NhapHang ORDER BY ID_NhapHang");
            dt.Rows[1]["GhiChu"] = "Hàng về muộn";
            // Deleting the first receipt and editing the second in one save leaves only the
            // second, with its ID unchanged.
            dt.Rows[0].Delete();
            Controller_NhapHang.doCHECK(dt);
            Assert.True(Controller_NhapHang.doSAVE(dt));
            dt = Luoi("NhapHang");
            Assert.Equal(1, dt.Rows.Count);
            Assert.Equal("Hàng về muộn", dt.Rows[0]["GhiChu"]);
            Assert.Equal(id, dt.Rows[0]["ID_NhapHang"]);
        }

        [Fact]
        public void DongNhap_NhapSoLuongLuuVaSua()
        {
            LuuDVT();
            LuuHangHoa("H1", "Thép 10", "CAY", 7.5, 1);
            LuuHangHoa("H2", "Thép 12", "KG", 1, 2);
            LuuHangHoa("H3", "Thép 14", "CAY", 12, 3);
            // With receipt ID 0 the grid still lists each of the three goods items with quantity
            // 0.0 and its unit.
            DataTable dt = Controller_NhapHangChiTiet.GetDataForNhapHangChiTiet(0);
            Assert.Equal(3, dt.Rows.Count);
            Assert.Equal(0.0, dt.Rows[0]["SoLuong"]);
            Assert.Equal("Thép 10", dt.Rows[0]["TenHangHoa"]);
            Assert.Equal("KG", dt.Rows[1]["MaDVT"]);

            int id = LuuPhieuNhap(Ngay);
            dt = Controller_NhapHangChiTiet.GetDataForNhapHangChiTiet(id);
            dt.AcceptChanges();
            dt.Rows[0]["SoLuong"] = 20;
            dt.Rows[1]["SoLuong"] = 12.5;
            Controller_NhapHangChiTiet.doCHECK(dt);
            Assert.True(Controller_NhapHangChiTiet.doSAVE(id, dt));
            // Two of the three items were given a quantity, and two lines are stored.
            Assert.Equal(2L, GiaTri("SELECT COUNT(*) FROM NhapHangChiTiet"));

            dt = Controller_NhapHangChiTiet.GetDataForNhapHangChiTiet(id);
            Assert.Equal(20.0, dt.Rows[0]["SoLuong"]);
            Assert.Equal(Cls_NhapHangChiTiet.Get_ID_NhapHangCT(id, "H1"), dt.Rows[0]["ID_NhapHangCT"]);
            // A stored line carries its database ID, while the unsaved H3 row has a negative key
            // from DBcommon's downward numbering.
            Assert.True((int)dt.Rows[2]["ID_NhapHangCT"] < 0);
            dt.AcceptChanges();
            dt.Rows[0]["SoLuong"] = 40000;
            // Deleting the H3 row, which was never stored, leaves the database count unchanged.
            dt.Rows[2].Delete();
            Controller_NhapHangChiTiet.doCHECK(dt);
            Controller_NhapHangChiTiet.doSAVE(id, dt);
            dt = Controller_NhapHangChiTiet.GetDataForNhapHangChiTiet(id);
            dt.AcceptChanges();
            dt.Rows[0]["SoLuong"] = 42000;
            // After a reload, the edited quantity updates the line in place: still two lines, with
            // H1 now at 42000.
            Controller_NhapHangChiTiet.doSAVE(id, dt);
            Assert.Equal(2L, GiaTri("SELECT COUNT(*) FROM NhapHangChiTiet"));
            Assert.Equal(42000, Cls_NhapHangChiTiet.GetSoLuong(id, "H1"));
        }

        [Fact]
        public void PhanChia_ConLaiVaDaXuat()
        {
            LuuDVT();
            LuuHangHoa("H1", "Thép 10", "KG", 1, 1);
            LuuKhachHang("A", "Anh Ba", 2);
            int idNhap = LuuPhieuNhap(Ngay);
            DataTable dt = Controller_NhapHangChiTiet.GetDataForNhapHangChiTiet(idNhap);
            dt.AcceptChanges();
            // H1 gets 30.5 kg, which the lots below split as 12.5 + 10 + 8.
            dt.Rows[0]["SoLuong"] = 30.5;
            Controller_NhapHangChiTiet.doSAVE(idNhap, dt);
            int idCT = Cls_NhapHangChiTiet.Get_ID_NhapHangCT(idNhap, "H1");

            dt = Luoi("NhapHangChiTiet_PhanChia");
            Them(dt, "ID_NhapHangCT", idCT, "SoThuTu", 1, "TrongLuong", 12.5);
            Them(dt, "ID_NhapHangCT", idCT, "SoThuTu", 2, "TrongLuong", 10);
            Them(dt, "ID_NhapHangCT", idCT, "SoThuTu", 3, "TrongLuong", 8);
            Controller_NhapHangChiTiet_PhanChia.doCHECK(dt);
            Assert.True(Controller_NhapHangChiTiet_PhanChia.doSAVE(dt));

            int idXuat = LuuPhieuXuat("A", "Anh Ba", Ngay.AddDays(2), 0, 0);
            DataRow lo3 = Luoi("SELECT * FROM NhapHangChiTiet_PhanChia WHERE SoThuTu=3").Rows[0];
            Cls_NhapHangChiTiet_PhanChia ban = new Cls_NhapHangChiTiet_PhanChia();
            ban.ID_NhapHangCT = idCT;
            ban.SoThuTu = 3;
            ban.TrongLuong = 8;
            ban.ID_XuatHang = idXuat;
            // Setting ID_XuatHang records that the issue took lot 3; ID_NHPC_find is given that
            // lot's ID_NHPC, read above, for doUpdate.
            ban.ID_NHPC_find = Convert.ToInt32(lo3["ID_NHPC"]);
            ban.doUpdate();

            DataTable lo = Controller_NhapHangChiTiet_PhanChia.GetData_PhanChiaNhapHang("H1");
            Assert.Equal(3, lo.Rows.Count);
            // Lot 2, with no issue, reads Còn lại. Lot 3 reads Đã xuất, with the issue's customer
            // and date.
            Assert.Equal("Còn lại", lo.Rows[1][Controller_NhapHangChiTiet_PhanChia.fn_TinhTrang]);
            Assert.Equal("Đã xuất", lo.Rows[2][Controller_NhapHangChiTiet_PhanChia.fn_TinhTrang]);
            Assert.Equal("Anh Ba", lo.Rows[2]["TenKhachHang"]);
            Assert.Equal(Ngay.AddDays(2), lo.Rows[2]["NgayXuat"]);

            DataTable bc = Controller_NhapHangChiTiet_PhanChia.GetData_For_Report("H1");
            // The report has one line for unissued lots and one for issued lots. Weights are
            // joined by " - " and summed (12.5 + 10 = 22.5), and issued weights carry the customer
            // in brackets.
            Assert.Equal(2, bc.Rows.Count);
            Assert.Equal("12.5 - 10 => TỔNG: 22.5", bc.Rows[0]["value"]);
            Assert.Equal("8 ( Anh Ba) => TỔNG: 8", bc.Rows[1]["value"]);
        }
    }
}
