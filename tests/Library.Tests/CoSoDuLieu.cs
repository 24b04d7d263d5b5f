/*
 * Base class for the database tests. The constructor builds library_test once per run and empties
 * its base tables before each test. Luoi loads a grid, Them adds rows by column name, and the Luu
 * helpers send those rows through each controller's doSAVE. Tests therefore store data the way the
 * screens would, and every query goes to the rebuilt database.
 */
using System;
using System.Data;
using System.IO;
using Library;
using Library.ConnectDB;
using Library.Controller;
using MySqlConnector;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Library.Tests
{
    /// <summary>
    /// Each test starts on empty tables of the database library_test, made afresh from
    /// db/schema.sql on the server that LIBRARY_DB (or the default) names.
    /// </summary>
    public abstract class CoSoDuLieu
    {
        /// <summary>
        /// The flag is static, so the drop and create run once per process. The assembly attribute
        /// runs tests one at a time, so this flag and the shared tables are not used by two tests
        /// at once.
        /// </summary>
        private static bool daTao;

        protected CoSoDuLieu()
        {
            if (!daTao)
            {
                // Database is cleared so the connection can open before library_test exists.
                MySqlConnectionStringBuilder cs = new MySqlConnectionStringBuilder(KetNoi.ChuoiKetNoi) { Database = "" };
                using (MySqlConnection cn = new MySqlConnection(cs.ConnectionString))
                {
                    cn.Open();
                    // The schema script is read from the test output folder and runs in the same
                    // batch after USE, so its tables are created in library_test.
                    new MySqlCommand("DROP DATABASE IF EXISTS library_test; CREATE DATABASE library_test CHARACTER SET utf8mb4; USE library_test;"
                        + File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "schema.sql")), cn).ExecuteNonQuery();
                }
                cs.Database = "library_test";
                // From here on KetNoi.ChuoiKetNoi, and with it every DBcommon call, points at
                // library_test.
                Environment.SetEnvironmentVariable(KetNoi.TenBienMoiTruong, cs.ConnectionString);
                daTao = true;
            }
            // TRUNCATE also resets auto-increment counters, so IDs start again from the beginning
            // in each test.
            foreach (DataRow bang in DBcommon.GetDataTable_SQL("SHOW FULL TABLES WHERE Table_type='BASE TABLE'").Rows)
                DBcommon.ExecuteNonQuery_SQL("TRUNCATE TABLE " + bang[0]);
        }

        #region ---------- Lưới như màn hình --------

        /// <summary>A screen's grid: the rows of a table (or query), accepted.</summary>
        protected static DataTable Luoi(string bangHoacTruyVan)
        {
            // A string that starts with SELECT runs as it stands. Anything else, such as "DVT
            // WHERE 1=0", goes after SELECT * FROM.
            return DBcommon.GetDataTable_SQL(bangHoacTruyVan.StartsWith("SELECT") ? bangHoacTruyVan : "SELECT * FROM " + bangHoacTruyVan);
        }

        /// <summary>Adds a row from name/value pairs; unnamed columns stay NULL.</summary>
        protected static DataRow Them(DataTable dt, params object[] cotGiaTri)
        {
            DataRow dr = dt.NewRow();
            // Arguments alternate between column name and value. With an odd count, the last name
            // has no value and indexing fails.
            for (int i = 0; i < cotGiaTri.Length; i += 2)
                dr[(string)cotGiaTri[i]] = cotGiaTri[i + 1];
            dt.Rows.Add(dr);
            return dr;
        }

        protected static object GiaTri(string sql)
        {
            // Returns the first column of the first row; an empty result throws.
            return DBcommon.GetDataTable_SQL(sql).Rows[0][0];
        }

        #endregion

        #region ---------- Dữ liệu qua các controller --------

        protected static void LuuDVT()
        {
            DataTable dt = Luoi("DVT");
            Them(dt, "MaDVT", "KG", "TenDVT", "Kilogam");
            Them(dt, "MaDVT", "CAY", "TenDVT", "Cây");
            Them(dt, "MaDVT", "BO", "TenDVT", "Bó");
            Controller_DVT.doSAVE(dt);
        }

        protected static void LuuHangHoa(string ma, string ten, string maDVT, double quyDoiRaKg, int viTri)
        {
            DataTable dt = Luoi("HangHoa");
            Them(dt, "MaHangHoa", ma, "TenHangHoa", ten, "MaDVT", maDVT, "LoaiHang", 1, "MoTaHangHoa", "", "QuyDoiRaKg", quyDoiRaKg, "ViTriRec", viTri);
            Controller_HangHoa.doSAVE(dt);
        }

        protected static void LuuKhachHang(string ma, string ten, int loai)
        {
            DataTable dt = Luoi("KhachHang");
            Them(dt, "MaKhachHang", ma, "TenKhachHang", ten, "DiaChi", "", "DienThoai", "", "LoaiKhachHang", loai, "NoDauKy", 0, "Hidden", false);
            Controller_KhachHang.doSAVE(dt);
        }

        protected static int LuuPhieuXuat(string maKH, string tenKH, DateTime ngay, int thanhToan, int phiVanChuyen)
        {
            DataTable dt = Luoi("XuatHang");
            Them(dt, "MaXuatHang", Controller_XuatHang.GetPhieuXuatHangNew(ngay), "NgayXuat", ngay, "MaKhachHang", maKH,
                "TenKhachHang", tenKH, "CoHoaDonDo", false, "NguoiNhanTien", "", "ThanhToan", thanhToan, "PhiVanChuyen", phiVanChuyen);
            Controller_XuatHang.doSAVE(dt);
            // The new receipt's ID is read back as the highest ID. This holds because tests run
            // one at a time on tables emptied beforehand.
            return Convert.ToInt32(GiaTri("SELECT MAX(ID_XuatHang) FROM XuatHang"));
        }

        protected static void LuuDongXuat(int idXuat, string maHH, double soLuong, int donGia, string maDVT, bool traLai = false)
        {
            DataTable dt = Luoi("XuatHangChiTiet");
            Them(dt, "ID_XuatHang", idXuat, "MaHangHoa", maHH, "SoLuong", soLuong, "DonGia", donGia, "MaDVT", maDVT, "HangTraLai", traLai);
            Controller_XuatHangChiTiet.doSAVE(dt);
        }

        protected static int LuuPhieuNhap(DateTime ngay)
        {
            DataTable dt = Luoi("NhapHang");
            Them(dt, "MaNhapHang", Controller_NhapHang.GetPhieuNhapHangNew(ngay), "NgayNhap", ngay, "GhiChu", "");
            Controller_NhapHang.doSAVE(dt);
            return Convert.ToInt32(GiaTri("SELECT MAX(ID_NhapHang) FROM NhapHang"));
        }

        #endregion
    }
}
