using System;

namespace Library.ConnectDB
{
    /// <summary>
    /// Chuỗi kết nối cơ sở dữ liệu: lấy từ biến môi trường LIBRARY_DB, mặc định là MariaDB trên
    /// máy này (root qua socket cục bộ, cơ sở dữ liệu "library").
    /// </summary>
    public class KetNoi
    {
        public const string TenBienMoiTruong = "LIBRARY_DB";
        public const string MacDinh = "Server=/run/mysqld/mysqld.sock;Protocol=Unix;User ID=root;Database=library";

        public static string ChuoiKetNoi
        {
            get { return Environment.GetEnvironmentVariable(TenBienMoiTruong) ?? MacDinh; }
        }
    }
}
