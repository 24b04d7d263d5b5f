// The library's example: a screen's work done through the controllers' own calls on a database
// holding db/schema.sql (see README), then that year's stock and customer debt printed.
using System;
using System.Data;
using Library;
using Library.Controller;

namespace Example
{
    class Program
    {
        /// <summary>
        /// Saves the reference rows, one product and one customer, then a goods-in voucher with its
        /// lines and a goods-out voucher with one line, all dated inside the working year. It then
        /// prints that year's stock and customer debt reports.
        /// </summary>
        static void Main()
        {
            int nam = Controller_CauHinh.GetNamLamViec();
            // The fifteenth of January of the working year, used for every voucher, so each one
            // falls inside the year the two reports read.
            DateTime ngay = new DateTime(nam, 1, 15);

            // The product below names MaDVT "CAY" and LoaiHang 1, and the customer names
            // LoaiKhachHang 2, so these three rows are saved first and those codes exist before
            // anything uses them.
            Controller_DVT.doSAVE(Luoi("DVT", "MaDVT", "CAY", "TenDVT", "Cây"));
            Controller_LoaiHang.doSAVE(Luoi("LoaiHang", "LoaiHang", 1, "STT", 1, "MoTaLoaiHang", "Thép cây"));
            Controller_LoaiKhachHang.doSAVE(Luoi("LoaiKhachHang", "LoaiKhachHang", 2, "STT", 1, "MoTaLoaiKhachHang", "Bán sỉ"));
            DataTable hang = Luoi("HangHoa", "MaHangHoa", "D10", "TenHangHoa", "Thép phi 10", "MaDVT", "CAY", "LoaiHang", 1,
                "MoTaHangHoa", "", "QuyDoiRaKg", 7.22, "ViTriRec", 1);
            Controller_HangHoa.doCHECK(hang);
            Controller_HangHoa.doSAVE(hang);
            DataTable khach = Luoi("KhachHang", "MaKhachHang", "AP", "TenKhachHang", "Công ty An Phát", "DiaChi", "", "DienThoai", "",
                "LoaiKhachHang", 2, "NoDauKy", 0, "Hidden", false);
            Controller_KhachHang.doCHECK(khach);
            Controller_KhachHang.doSAVE(khach);

            // Phiếu nhập hàng và các dòng của nó
            Controller_NhapHang.doSAVE(Luoi("NhapHang", "MaNhapHang", Controller_NhapHang.GetPhieuNhapHangNew(ngay),
                "NgayNhap", ngay, "GhiChu", ""));
            // Takes the largest ID_NhapHang as the id of the voucher just saved, since the
            // database numbers that key.
            int idNhap = MaxID("ID_NhapHang", "NhapHang");
            DataTable nhap = Controller_NhapHangChiTiet.GetDataForNhapHangChiTiet(idNhap);
            // AcceptChanges sets every row to Unchanged, so after the next line row 0 is the only
            // Modified row when the table reaches doCHECK and doSAVE.
            nhap.AcceptChanges();
            // The table must have at least one row here, or the index throws.
            nhap.Rows[0]["SoLuong"] = 100;
            Controller_NhapHangChiTiet.doCHECK(nhap);
            Controller_NhapHangChiTiet.doSAVE(idNhap, nhap);

            // Phiếu xuất hàng và các dòng của nó
            Controller_XuatHang.doSAVE(Luoi("XuatHang", "MaXuatHang", Controller_XuatHang.GetPhieuXuatHangNew(ngay),
                "NgayXuat", ngay, "MaKhachHang", "AP", "TenKhachHang", "Công ty An Phát", "CoHoaDonDo", false, "NguoiNhanTien", "",
                "ThanhToan", 2000000, "PhiVanChuyen", 50000));
            // As with the goods-in voucher, the newest XuatHang row is taken to be the one just
            // saved.
            int idXuat = MaxID("ID_XuatHang", "XuatHang");
            Controller_XuatHangChiTiet.doSAVE(Luoi("XuatHangChiTiet", "ID_XuatHang", idXuat, "MaHangHoa", "D10",
                "SoLuong", 30, "DonGia", 150000, "MaDVT", "CAY", "HangTraLai", false));

            Console.WriteLine("Tồn kho năm " + nam + ":");
            foreach (DataRow dr in Controller_TonKho.GetTonKho_Chung(nam).Rows)
                Console.WriteLine("  " + dr["MaHangHoa"] + " " + dr["TenHangHoa"] + ": đầu kỳ " + dr["TonDauKy"] + ", nhập " + dr["PS_Nhap"]
                    + ", xuất " + dr["PS_Xuat"] + ", cuối kỳ " + dr["TonCuoiKy"] + " (" + dr["QuyDoiRaKg"] + " kg)");
            Console.WriteLine("Công nợ khách hàng năm " + nam + ":");
            // fn_ConLai is the column name the controller gives for the remaining debt. The "#,0"
            // format groups thousands and drops decimals, so 2550000 prints as 2,550,000
            // (separators follow the current culture).
            foreach (DataRow dr in Controller_CongNo.GetCongNoKhachHangChung(nam).Rows)
                Console.WriteLine("  " + dr["MaKhachHang"] + " " + dr["TenKhachHang"] + " [" + dr["MoTaLoaiKhachHang"] + "]: còn nợ "
                    + Convert.ToDouble(dr[Controller_CongNo.fn_ConLai]).ToString("#,0"));
        }

        /// <summary>A screen's grid of the table with one new row from name/value pairs.</summary>
        static DataTable Luoi(string bang, params object[] cotGiaTri)
        {
            // WHERE 1=0 returns no rows but all of the table's columns, so the new row has the
            // table's schema.
            DataTable dt = DBcommon.GetDataTable_SQL("SELECT * FROM " + bang + " WHERE 1=0");
            DataRow dr = dt.NewRow();
            // Arguments come in pairs: the column name at an even index, then its value.
            // Luoi("DVT", "MaDVT", "CAY", "TenDVT", "Cây") sets two cells. Columns not named keep
            // their default, and an odd count makes cotGiaTri[i + 1] go out of range.
            for (int i = 0; i < cotGiaTri.Length; i += 2)
                dr[(string)cotGiaTri[i]] = cotGiaTri[i + 1];
            // The row is added in the Added state, so it reaches the controllers as a new row.
            dt.Rows.Add(dr);
            return dt;
        }

        /// <summary>
        /// On an empty table MAX returns NULL, and Convert.ToInt32 of DBNull throws. Here it is
        /// called only right after a row has been saved.
        /// </summary>
        static int MaxID(string cot, string bang)
        {
            return Convert.ToInt32(DBcommon.GetDataTable_SQL("SELECT MAX(" + cot + ") FROM " + bang).Rows[0][0]);
        }
    }
}
