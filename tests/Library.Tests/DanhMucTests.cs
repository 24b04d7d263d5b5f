/*
 * Tests the catalog screens and the working-year setting by driving each controller as a grid
 * would. Rows are added, edited or deleted in a table from Luoi, doCHECK throws on a repeated key,
 * and doSAVE writes the changes. Each test reads the database back through lookup methods to
 * confirm inserts, edits, key changes and deletes.
 */
using System;
using System.Data;
using Library.Business;
using Library.Controller;
using Xunit;

namespace Library.Tests
{
    /// <summary>Catalogs and settings.</summary>
    public class DanhMucTests : CoSoDuLieu
    {
        [Fact]
        public void NamLamViec_TaoVaCapNhat()
        {
            // The tables start empty, yet after GetNamLamViec returns the current year, setting 1
            // exists, so reading the year creates it.
            Assert.Equal(DateTime.Now.Year, Controller_CauHinh.GetNamLamViec());
            Assert.True(Cls_CauHinh.Exits_Key(1));
            Assert.True(Controller_CauHinh.CapNhatGiaTri(1, "2027"));
            Assert.Equal(2027, Controller_CauHinh.GetNamLamViec());
            // Updating a key that does not exist returns false and does not create it.
            Assert.False(Controller_CauHinh.CapNhatGiaTri(5, "x"));
            Assert.False(Cls_CauHinh.Exits_Key(5));
        }

        [Fact]
        public void DVT_LuuSuaXoaVaKiemTraTrung()
        {
            DataTable dt = Luoi("DVT");
            Them(dt, "MaDVT", "KG", "TenDVT", "Kilogam");
            Them(dt, "MaDVT", "CAY", "TenDVT", "Cây");
            Controller_DVT.doCHECK(dt);
            // doSAVE returns true after writing; GetTenDVT gives an empty string for a code it
            // does not know.
            Assert.True(Controller_DVT.doSAVE(dt));
            Assert.Equal("Cây", Controller_DVT.GetTenDVT("CAY"));
            Assert.Equal("", Controller_DVT.GetTenDVT("XX"));

            // Sorted by code, row 0 is CAY and row 1 is KG.
            dt = Luoi("SELECT * FROM DVT ORDER BY MaDVT");
            dt.Rows[0]["TenDVT"] = "Cây thép";
            dt.Rows[1].Delete();
            Assert.True(Controller_DVT.doSAVE(dt));
            Assert.Equal("Cây thép", Controller_DVT.GetTenDVT("CAY"));
            Assert.Equal("", Controller_DVT.GetTenDVT("KG"));
            dt.AcceptChanges();
            // After AcceptChanges there is nothing pending, so doSAVE returns false.
            Assert.False(Controller_DVT.doSAVE(dt));

            // Editing the key column moves the record, so CAYT now holds the name and CAY is gone.
            dt.Rows[0]["MaDVT"] = "CAYT";
            Assert.True(Controller_DVT.doSAVE(dt));
            Assert.Equal("Cây thép", Controller_DVT.GetTenDVT("CAYT"));
            Assert.Equal("", Controller_DVT.GetTenDVT("CAY"));

            Them(dt, "MaDVT", "CAYT", "TenDVT", "Cây 2");
            // A row repeating CAYT makes doCHECK throw a plain Exception whose message is exactly
            // ThongBaoNhapBiTrung built from the key's description and value.
            Exception ex = Assert.Throws<Exception>(() => Controller_DVT.doCHECK(dt));
            Assert.Equal(Controller_Common.ThongBaoNhapBiTrung(Controller_DVT.str_Key_Description, "CAYT"), ex.Message);
        }

        [Fact]
        public void DoSAVE_LoiGhi_ThongBaoChungVaGiuDongDaGhi()
        {
            LuuDVT();
            // WHERE 1=0 gives an empty grid that still has the table's columns, so both rows are
            // inserts. The second repeats KG, which LuuDVT has already saved.
            DataTable dt = Luoi("DVT WHERE 1=0");
            Them(dt, "MaDVT", "TAM", "TenDVT", "Tấm");
            Them(dt, "MaDVT", "KG", "TenDVT", "Lặp");
            // The failed insert comes out as a plain Exception with a general message. TAM,
            // written before it, stays saved and KG keeps its old name, so the rows are not rolled
            // back together.
            Exception ex = Assert.Throws<Exception>(() => Controller_DVT.doSAVE(dt));
            Assert.StartsWith("Quá trình lưu dữ liệu bị lỗi", ex.Message);
            Assert.Equal("Tấm", Controller_DVT.GetTenDVT("TAM"));
            Assert.Equal("Kilogam", Controller_DVT.GetTenDVT("KG"));
        }

        [Fact]
        public void DVTHoanDoi_DoiHaiChieu()
        {
            DataTable dt = Luoi("DVTHoanDoi");
            Them(dt, "MaDVT_GOC", "BO", "MaDVT_HOANDOI", "CAY", "HeSo", 10);
            Controller_DVTHoanDoi.doCHECK(dt);
            Assert.True(Controller_DVTHoanDoi.doSAVE(dt));
            // The pair works both ways. With HeSo 10 from base unit BO, 2 with source BO (third
            // argument) becomes 20 CAY, and 50 with source CAY becomes 5 BO.
            Assert.Equal(20, Cls_DVTHoanDoi.GetGiaTri_HoanDoi(2, "CAY", "BO"));
            Assert.Equal(5, Cls_DVTHoanDoi.GetGiaTri_HoanDoi(50, "BO", "CAY"));
            // When both units are the same, or no pair exists, the value comes back unchanged.
            Assert.Equal(7, Cls_DVTHoanDoi.GetGiaTri_HoanDoi(7, "CAY", "CAY"));
            Assert.Equal(7, Cls_DVTHoanDoi.GetGiaTri_HoanDoi(7, "KG", "CAY"));

            dt = Luoi("DVTHoanDoi");
            // One save both edits the factor and adds a second pair: 2 BO now gives 24 CAY and 160
            // KG.
            dt.Rows[0]["HeSo"] = 12;
            Them(dt, "MaDVT_GOC", "BO", "MaDVT_HOANDOI", "KG", "HeSo", 80);
            Controller_DVTHoanDoi.doCHECK(dt);
            Controller_DVTHoanDoi.doSAVE(dt);
            Assert.Equal(24, Cls_DVTHoanDoi.GetGiaTri_HoanDoi(2, "CAY", "BO"));
            Assert.Equal(160, Cls_DVTHoanDoi.GetGiaTri_HoanDoi(2, "KG", "BO"));
        }

        [Fact]
        public void LoaiHang_LuuSuaXoaVaKiemTraTrung()
        {
            DataTable dt = Luoi("LoaiHang");
            Them(dt, "LoaiHang", 1, "STT", 0, "MoTaLoaiHang", "Thép cây");
            Them(dt, "LoaiHang", 2, "STT", 0, "MoTaLoaiHang", "Thép hộp");
            Controller_LoaiHang.doCHECK(dt);
            Assert.True(Controller_LoaiHang.doSAVE(dt));
            dt = Luoi("SELECT * FROM LoaiHang ORDER BY LoaiHang");
            // An STT given as 0 reads back as 0 and is not renumbered.
            Assert.Equal(0, dt.Rows[1]["STT"]);
            // Changing key 1 to 3 and deleting row 1 in the same save leaves one row, under the
            // new key.
            dt.Rows[0]["LoaiHang"] = 3;
            dt.Rows[0]["MoTaLoaiHang"] = "Thép tròn";
            dt.Rows[1].Delete();
            Controller_LoaiHang.doSAVE(dt);
            Assert.Equal("Thép tròn", GiaTri("SELECT MoTaLoaiHang FROM LoaiHang WHERE LoaiHang=3"));
            Assert.Equal(1L, GiaTri("SELECT COUNT(*) FROM LoaiHang"));

            dt = Luoi("LoaiHang");
            // The only saved row is pending deletion, yet two new rows with key 5 still make
            // doCHECK throw, so repeats among new rows are caught too.
            dt.Rows[0].Delete();
            Them(dt, "LoaiHang", 5, "STT", 0, "MoTaLoaiHang", "Thép góc");
            Them(dt, "LoaiHang", 5, "STT", 0, "MoTaLoaiHang", "Lặp");
            Assert.Throws<Exception>(() => Controller_LoaiHang.doCHECK(dt));
            // The heading is a fixed prefix followed by the description.
            Assert.Equal("Danh mục sản phẩm thép: Thép tròn", Controller_LoaiHang.getTieuDeLoaiHang("Thép tròn"));
        }

        [Fact]
        public void LoaiKhachHang_LuuSuaXoaVaKiemTraTrung()
        {
            DataTable dt = Luoi("LoaiKhachHang");
            Them(dt, "LoaiKhachHang", 1, "STT", 1, "MoTaLoaiKhachHang", "Bán lẻ");
            Them(dt, "LoaiKhachHang", 2, "STT", 2, "MoTaLoaiKhachHang", "Bán sỉ");
            Controller_LoaiKhachHang.doCHECK(dt);
            Assert.True(Controller_LoaiKhachHang.doSAVE(dt));
            dt = Luoi("SELECT * FROM LoaiKhachHang ORDER BY LoaiKhachHang");
            // In one save, row 1's key moves from 2 to 3 and row 0 (key 1) is deleted.
            dt.Rows[1]["LoaiKhachHang"] = 3;
            dt.Rows[1]["MoTaLoaiKhachHang"] = "Đại lý";
            dt.Rows[0].Delete();
            Controller_LoaiKhachHang.doSAVE(dt);
            Assert.Equal("Đại lý", GiaTri("SELECT MoTaLoaiKhachHang FROM LoaiKhachHang WHERE LoaiKhachHang=3"));
            Assert.Equal(1L, GiaTri("SELECT COUNT(*) FROM LoaiKhachHang"));

            dt = Luoi("LoaiKhachHang");
            // Key 3 repeats the saved row that is still in the grid.
            Them(dt, "LoaiKhachHang", 3, "STT", 3, "MoTaLoaiKhachHang", "Lặp");
            Assert.Throws<Exception>(() => Controller_LoaiKhachHang.doCHECK(dt));
        }

        [Fact]
        public void HangHoa_SuaThuTuVaXoaKemDonGia()
        {
            LuuDVT();
            LuuHangHoa("H1", "Thép 10", "CAY", 7.5, 1);
            LuuHangHoa("H2", "Thép 12", "KG", 1, 2);
            Controller_DonGiaKhachHang.GetDataFormDonGiaKhachHang();
            Assert.Equal("CAY", Controller_HangHoa.GetDVT_MaHangHoa("H1"));

            DataTable dt = Luoi("SELECT * FROM HangHoa ORDER BY MaHangHoa");
            dt.Rows[0]["TenHangHoa"] = "Thép phi 10";
            // Moving H1 to ViTriRec 3 places it after H2 at 2, and the view then lists H2 first.
            dt.Rows[0]["ViTriRec"] = 3;
            Controller_HangHoa.doCHECK(dt);
            Assert.True(Controller_HangHoa.doSAVE(dt));
            DataTable view = Cls_HangHoa.GetView_HangHoa_Has_TenLoaiHangHoa();
            Assert.Equal("H2", view.Rows[0]["MaHangHoa"]);
            Assert.Equal("Thép phi 10", view.Rows[1]["TenHangHoa"]);

            dt = Luoi("SELECT * FROM HangHoa ORDER BY MaHangHoa");
            dt.Rows[0].Delete();
            Controller_HangHoa.doSAVE(dt);
            Assert.Equal(0, Cls_HangHoa.getDataTable_My("H1").Rows.Count);
            // Deleting goods also removes their customer price rows, while H2 keeps its single
            // price row.
            Assert.Equal(0, Cls_DonGiaKhachHang.getDataTable_With_MaHangHoa("H1").Rows.Count);
            Assert.Equal(1, Cls_DonGiaKhachHang.getDataTable_With_MaHangHoa("H2").Rows.Count);

            // The new row repeats H2, which is still in the grid after the delete.
            Them(dt, "MaHangHoa", "H2", "ViTriRec", 0);
            Assert.Throws<Exception>(() => Controller_HangHoa.doCHECK(dt));

            dt = Luoi("HangHoa");
            // A key change and a position change in one save: the row is then found under H2A with
            // ViTriRec 5.
            dt.Rows[0]["MaHangHoa"] = "H2A";
            dt.Rows[0]["ViTriRec"] = 5;
            Assert.True(Controller_HangHoa.doSAVE(dt));
            Assert.Equal(5, Cls_HangHoa.getDataTable_My("H2A").Rows[0]["ViTriRec"]);
        }

        [Fact]
        public void KhachHang_DoiTenDenPhieuXuatVaBanLe()
        {
            LuuKhachHang("A", "Anh Ba", 2);
            LuuKhachHang("L", "Khách lẻ", 1);
            // The receipt stores the customer's name, which the rename below must carry over.
            int id = LuuPhieuXuat("A", "Anh Ba", new DateTime(2026, 3, 1), 0, 0);

            DataTable dt = Luoi("KhachHang");
            Them(dt, "MaKhachHang", "A", "TenKhachHang", "Lặp", "LoaiKhachHang", 2, "NoDauKy", 0);
            Exception ex = Assert.Throws<Exception>(() => Controller_KhachHang.doCHECK(dt));
            Assert.Equal(Controller_Common.ThongBaoNhapBiTrung(Controller_KhachHang.str_Key_Description, "A"), ex.Message);

            dt = Luoi("SELECT * FROM KhachHang WHERE MaKhachHang='A'");
            dt.Rows[0]["TenKhachHang"] = "Chú Ba";
            dt.Rows[0]["Hidden"] = true;
            Controller_KhachHang.doCHECK(dt);
            Assert.True(Controller_KhachHang.doSAVE(dt));
            // Saving a new customer name also rewrites TenKhachHang on that customer's existing
            // receipts, and the Hidden flag is stored.
            Assert.Equal("Chú Ba", Cls_XuatHang.getDataTable_My(id).Rows[0]["TenKhachHang"]);
            Assert.Equal(true, Cls_KhachHang.getDataTable_My("A").Rows[0]["Hidden"]);

            dt = Luoi("SELECT * FROM KhachHang WHERE MaKhachHang='L'");
            dt.Rows[0]["MaKhachHang"] = "LE";
            dt.Rows[0]["Hidden"] = true;
            Assert.True(Controller_KhachHang.doSAVE(dt));
            Assert.Equal(true, Cls_KhachHang.getDataTable_My("LE").Rows[0]["Hidden"]);

            // IsBanLe holds for LE, the type-1 customer. It does not hold for A, of type 2, or for
            // L, a code that no longer exists.
            Assert.True(Controller_KhachHang.IsBanLe("LE"));
            Assert.False(Controller_KhachHang.IsBanLe("A"));
            Assert.False(Controller_KhachHang.IsBanLe("L"));
        }

        [Fact]
        public void DonGiaKhachHang_TaoLamMoiVaLayGia()
        {
            LuuDVT();
            // Them returns the new row, and its Table is the grid, so the category is added and
            // saved in one line.
            Controller_LoaiHang.doSAVE(Them(Luoi("LoaiHang"), "LoaiHang", 1, "STT", 1, "MoTaLoaiHang", "Thép cây").Table);
            LuuHangHoa("H1", "Thép 10", "CAY", 7.5, 1);
            LuuHangHoa("H2", "Thép 12", "CAY", 9, 2);

            // The price form has one row per goods item, carrying its name and category, and an
            // unset price reads 0.
            DataTable dt = Controller_DonGiaKhachHang.GetDataFormDonGiaKhachHang();
            Assert.Equal(2, dt.Rows.Count);
            Assert.Equal("Thép 10", dt.Rows[0]["TenHangHoa"]);
            Assert.Equal("Thép cây", dt.Rows[0]["MoTaLoaiHang"]);
            Assert.Equal(0, dt.Rows[0]["DonGiaBanLe"]);

            LuuHangHoa("H3", "Thép 14", "CAY", 12, 3);
            // After H3 is added, two refreshes still give three rows, so refreshing does not
            // duplicate rows.
            Controller_DonGiaKhachHang.Refresh_DataFormDonGiaKhachHang();
            Controller_DonGiaKhachHang.Refresh_DataFormDonGiaKhachHang();
            Assert.Equal(3, Controller_DonGiaKhachHang.GetDataFormDonGiaKhachHang().Rows.Count);

            // dt was loaded before the refresh; its first row, H1, gets both prices.
            dt.Rows[0]["DonGiaBanLe"] = 21000;
            dt.Rows[0]["DonGiaBanSi"] = 19500;
            Controller_DonGiaKhachHang.doCHECK(dt);
            Assert.True(Controller_DonGiaKhachHang.doSAVE(dt));
            // The second argument picks the price as a text customer type: "1" gives DonGiaBanLe,
            // "2" gives DonGiaBanSi, and unknown goods give 0.
            Assert.Equal(21000, Controller_DonGiaKhachHang.GetDonGia_MaHangHoa("H1", "1"));
            Assert.Equal(19500, Controller_DonGiaKhachHang.GetDonGia_MaHangHoa("H1", "2"));
            Assert.Equal(0, Controller_DonGiaKhachHang.GetDonGia_MaHangHoa("X", "1"));
        }
    }
}
