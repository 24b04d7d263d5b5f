using System;
using System.Data;
using System.Data.SqlClient;

namespace Library.Business
{
    public class Cls_DVTHoanDoi : Cls_BangDuLieu
    {
        public Cls_DVTHoanDoi() : base("DVTHoanDoi", "Id", true) { }

        #region ---------- Thuộc tính --------
        public int Id { get; set; }
        public string MaDVT_GOC { get; set; }
        public string MaDVT_HOANDOI { get; set; }
        public int HeSo { get; set; }
        public int Id_find { get; set; }
        #endregion

        #region ---------- Truy vấn --------
        /// <summary>
        /// Đổi soLuong từ maDVTCu sang maDVT_Chuan. Một dòng nghĩa là 1 GOC = HeSo HOANDOI, dùng
        /// được cả hai chiều; cùng đơn vị hoặc không có dòng thì giữ nguyên.
        /// </summary>
        public static double GetGiaTri_HoanDoi(double soLuong, string maDVT_Chuan, string maDVTCu)
        {
            if (maDVT_Chuan == maDVTCu)
                return soLuong;
            DataTable dt = DBcommon.GetDataTable_SQL("SELECT MaDVT_GOC, HeSo FROM DVTHoanDoi"
                + " WHERE (MaDVT_GOC=@Cu AND MaDVT_HOANDOI=@Chuan) OR (MaDVT_GOC=@Chuan AND MaDVT_HOANDOI=@Cu)",
                new SqlParameter("Cu", maDVTCu), new SqlParameter("Chuan", maDVT_Chuan));
            if (dt.Rows.Count == 0)
                return soLuong;
            double heSo = Convert.ToDouble(dt.Rows[0]["HeSo"]);
            if (dt.Rows[0]["MaDVT_GOC"].ToString() == maDVTCu)
                return soLuong * heSo;
            return soLuong / heSo;
        }
        #endregion
    }
}
