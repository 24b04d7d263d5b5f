using System;
using System.Data ;
using System.Data.SqlClient;

using RenviRex ;

using Library ;
using Library.Business ;

namespace Library.Controller
{
    /// <summary>
    /// Class chứa các hàm phụ trợ tìm tồn kho
    /// </summary>
    public class Controller_TonKho
    {
        /// <summary>
        /// Column names that the stock methods add to the product table; readers of the returned
        /// table must use the same strings.
        /// </summary>
        public static string fn_TonDauKy = "TonDauKy" ;
        public static string fn_TonDauNgay = "TonDauNgay";
        public static string fn_PS_Nhap = "PS_Nhap" ;
        public static string fn_PS_Xuat = "PS_Xuat" ;
        public static string fn_TonCuoiKy = "TonCuoiKy" ;
        public static string fn_TonCuoiNgay = "TonCuoiNgay";

        /// <summary>
        /// Phương thức tìm Tồn Kho trong "ngày" của kho hàng hóa
        /// </summary>
        /// <param name="date"></param>
        /// <returns></returns>
        public static DataTable GetTonKho_TrongNgay(DateTime date)
        {
            // lay danh sach hang hoa
            DataTable dtHangHoa = Cls_HangHoa.GetView_HangHoa_Has_TenLoaiHangHoa();
            // Thêm các cột :
            dtHangHoa.Columns.Add(fn_TonDauNgay, typeof(Double));
            dtHangHoa.Columns.Add(fn_PS_Nhap, typeof(Double));
            dtHangHoa.Columns.Add(fn_PS_Xuat, typeof(Double));
            dtHangHoa.Columns.Add(fn_TonCuoiNgay, typeof(Double));

            

            // ! C0, PS Nhap, PS Xuat đã quy đổi
            foreach (DataRow ROW in dtHangHoa.Rows)
            {
                // MaDVT on the product row is the standard unit every receipt and issue quantity
                // is converted to before summing.
                string mhh = ROW["MaHangHoa"].ToString();
                string maDVT = ROW["MaDVT"].ToString();
                double QuyDoiRaKg = Convert.ToDouble(ROW["QuyDoiRaKg"]);
                
                // Opening balance for the day is the yearly opening balance plus everything
                // received and issued before this date, so it already includes earlier days of the
                // year.
                double tonDauNgay = GetTonDauNgay(date, mhh, maDVT);
                double ps_nhap = GetPS_Nhap_TrongNgay(mhh,date, maDVT);
                double ps_xuat = GetPS_Xuat_TrongNgay(mhh,date, maDVT);
                
                // Ton Dau Ngay
                ROW[fn_TonDauNgay] = tonDauNgay;
                // PS Nhap
                ROW[fn_PS_Nhap] = ps_nhap;
                // PS Xuat
                ROW[fn_PS_Xuat] = ps_xuat;
                // tinh Cuoi Ngay
                double tonCuoiNgay = tonDauNgay + ps_nhap - ps_xuat;
                // Closing balance = opening + received - issued; e.g. 100 + 30 - 45 = 85 in the
                // product's standard unit.
                ROW[fn_TonCuoiNgay] = tonCuoiNgay;
                // tinh tonkho tinh ra KG
                ROW["QuyDoiRaKg"] = QuyDoiRaKg * tonCuoiNgay ; // ton kho tinh ra KG
            }

            // The QuyDoiRaKg column goes in as a kilograms-per-unit factor and comes back as
            // closing stock in kilograms, so reading it twice or calling this again on the same
            // table gives a wrong weight.
            return dtHangHoa;
        }

        /// <summary>
        /// Tồn đầu ngày
        /// </summary>
        /// <param name="date"></param>
        /// <param name="maHangHoa"></param>
        /// <param name="maDVT_Chuan"></param>
        /// <returns></returns>
        public static double GetTonDauNgay(DateTime date, string maHangHoa, string maDVT_Chuan)
        {
            // Tồn đầu kỳ
            double tonDauKy = Cls_HangHoa_DauKy.GetSoDuDauKy(maHangHoa, date.Year);
            // The opening balance from Cls_HangHoa_DauKy is used as returned; only the receipt and
            // issue sums are converted to maDVT_Chuan.
            double ps_Nhap = 0;
            ps_Nhap = GetPS_Nhap_KhoangThoiGian(maHangHoa, date, maDVT_Chuan);
            double ps_Xuat = 0;
            ps_Xuat = GetPS_Xuat_KhoangThoiGian(maHangHoa, date, maDVT_Chuan);
            // Example: yearly opening 200, received before the date 50, issued before the date 70,
            // giving 180 at the start of the day.
            return tonDauKy + ps_Nhap - ps_Xuat;
        }
        
        /// <summary>
        /// Phương thức tìm Tồn kho chung
        /// </summary>
        /// <returns></returns>
        public static DataTable GetTonKho_Chung(int nam)
        {
            // lay danh sach hang hoa
            DataTable dtHangHoa = Cls_HangHoa.GetView_HangHoa_Has_TenLoaiHangHoa();
            // Same layout as the daily report but with year columns, so callers must check which
            // of the two sets of column names is present.
            dtHangHoa.Columns.Add(fn_TonDauKy, typeof(Double));
            dtHangHoa.Columns.Add(fn_PS_Nhap, typeof(Double));
            dtHangHoa.Columns.Add(fn_PS_Xuat, typeof(Double));
            dtHangHoa.Columns.Add(fn_TonCuoiKy, typeof(Double));
            // ! Ton Dau Ky, Phat Sinh Nhap, Phat Sinh Xuat va Ton cuoi ky la cac thuoc da quy doi theo DVT chuan
            foreach (DataRow ROW in dtHangHoa.Rows)
            {
                string maHangHoa = ROW["MaHangHoa"].ToString();
                string maDVT = ROW["MaDVT"].ToString();
                double QuyDoiRaKg = Convert.ToDouble(ROW["QuyDoiRaKg"]);
                
                // Opening balance is taken per year; for a product with no opening balance the
                // result depends on what GetSoDuDauKy returns.
                double tonDauKy = Cls_HangHoa_DauKy.GetSoDuDauKy(maHangHoa, nam);
                double ps_nhap = GetPS_Nhap_Chung(maHangHoa, nam, maDVT);
                double ps_xuat = GetPS_Xuat_Chung(maHangHoa, nam, maDVT);
                // Ton Dau Ky
                ROW[fn_TonDauKy] = tonDauKy;
                // PS Nhap
                ROW[fn_PS_Nhap] = ps_nhap;
                // PS Xuat
                ROW[fn_PS_Xuat] = ps_xuat;
                // tinh Ton Cuoi Ky
                double tonCuoiKy = tonDauKy + ps_nhap - ps_xuat;
                ROW[fn_TonCuoiKy] = tonCuoiKy;
                // tinh tonkho tinh ra KG
                ROW["QuyDoiRaKg"] = QuyDoiRaKg * tonCuoiKy; // ton kho tinh ra KG
            }

            return dtHangHoa;
        }



        /// <summary>
        /// Phương thức lấy số Phát sinh nhập theo từng hàng hóa và đơn vị tính trong năm
        /// </summary>
        /// <param name="maHangHoa">Mã hàng cần tìm</param>
        /// <param name="nam">Năm cần tìm</param>
        /// <param name="maDVT_Chuan">Mã đơn vị tính chuẩn trả về khi quy đổi</param>
        /// <returns></returns>
        public static double GetPS_Nhap_Chung(string maHangHoa, int nam, string maDVT_Chuan)
        {
            try
            {

                // The year is concatenated into the SQL text; it is an int, so only digits reach
                // the query.
                string SQLSelect = "SELECT MaDVT,Sum(SoLuong) as SoLuong "
                                 + " FROM v_NhapHangChiTiet_Has_NgayNhap "
                                 + " WHERE MaHangHoa=@MaHangHoa"
                                 + " AND Year(NgayNhap)="+nam
                                 +" GROUP BY MaDVT";
                // temp parameter
                SqlParameter temp1 = new SqlParameter("MaHangHoa", System.Data.SqlDbType.NVarChar, 20);
                temp1.Value = maHangHoa;
                DataTable dtReturn = DBcommon.GetDataTable_SQL(SQLSelect, temp1);
                // Quantities are grouped by the unit they were entered in, so each group must be
                // converted before adding; an empty result returns 0.
                double retSoLuong, total = 0;
                string maDVTCu;
                foreach (DataRow ROW in dtReturn.Rows)
                {
                    retSoLuong = Convert.ToDouble(ROW["SoLuong"]);

                    // Đổi đơn vị tính sang đơn vị tính chuẩn
                    maDVTCu = ROW["MaDVT"].ToString();
                    // Converts the group sum from maDVTCu to the standard unit; adding unconverted
                    // sums would mix units such as boxes and pieces.
                    retSoLuong = Cls_DVTHoanDoi.GetGiaTri_HoanDoi(retSoLuong, maDVT_Chuan, maDVTCu);
                    // Cộng dồn 
                    total += retSoLuong;
                }
                return total;

            }
            catch (Exception ex) { 
                // Rethrowing with throw ex resets the stack trace to this method.
                throw ex; 
            }
        }
        /// <summary>
        /// Phương thức tìm Phát Sinh Nhập của mặt hàng và đơn vị tính trước một ngày nào đó
        /// </summary>
        /// <param name="maHangHoa"></param>
        /// <param name="dateHienTai"></param>
        /// <param name="maDVT_Chuan"></param>
        /// <returns></returns>
        public static double GetPS_Nhap_KhoangThoiGian(string maHangHoa, DateTime dateHienTai, string maDVT_Chuan)
        {
            try
            {
                string SQLSelect = "SELECT MaDVT,Sum(SoLuong) as SoLuong "
                                 + " FROM v_NhapHangChiTiet_Has_NgayNhap "
                                 + " WHERE MaHangHoa=@MaHangHoa" + " AND " + MyDateTime.BuilDateWhere_Compare("NgayNhap")
                                 + " GROUP BY MaDVT";
                // temp parameter
                SqlParameter temp1 = new SqlParameter("MaHangHoa", System.Data.SqlDbType.NVarChar, 20);
                temp1.Value = maHangHoa;
                SqlParameter temp2 = new SqlParameter("NgayNhap", System.Data.SqlDbType.DateTime);
                temp2.Value = dateHienTai;
                DataTable dtReturn = DBcommon.GetDataTable_SQL(SQLSelect, temp1, temp2);
                double retSoLuong, total = 0;
                string maDVTCu;
                foreach (DataRow ROW in dtReturn.Rows)
                {
                    retSoLuong = Convert.ToDouble(ROW["SoLuong"]);

                    // Đổi đơn vị tính sang đơn vị tính chuẩn
                    maDVTCu = ROW["MaDVT"].ToString();
                    retSoLuong = Cls_DVTHoanDoi.GetGiaTri_HoanDoi(retSoLuong, maDVT_Chuan, maDVTCu);
                    // Cộng dồn 
                    total += retSoLuong;
                }
                return total;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Hàm tìm PS Nhập trong ngày của mặt hàng đã được quy đổi theo đơn vị tính chuẩn
        /// </summary>
        /// <param name="maHangHoa"></param>
        /// <param name="date"></param>
        /// <param name="maDVT_Chuan"></param>
        /// <returns></returns>
        public static double GetPS_Nhap_TrongNgay(string maHangHoa,DateTime date, string maDVT_Chuan)
        {
            try
            {

                string SQLSelect = "SELECT MaDVT,Sum(SoLuong) as SoLuong "
                                 +" FROM v_NhapHangChiTiet_Has_NgayNhap "
                                 +" WHERE " + MyDateTime.BuilDateWhere_Equa("NgayNhap") +" AND MaHangHoa=@MaHangHoa"
                                 +" GROUP BY MaDVT" ;
                // temp parameter
                SqlParameter temp1 = new SqlParameter("MaHangHoa", System.Data.SqlDbType.NVarChar, 20);
                temp1.Value = maHangHoa;
                SqlParameter temp2 = new SqlParameter("NgayNhap", System.Data.SqlDbType.DateTime);
                temp2.Value = date;
                DataTable dtReturn = DBcommon.GetDataTable_SQL(SQLSelect, temp1,temp2);
                double retSoLuong, total = 0;
                string maDVTCu;
                foreach (DataRow ROW in dtReturn.Rows)
                {
                    retSoLuong = Convert.ToDouble(ROW["SoLuong"]);

                    // Đổi đơn vị tính sang đơn vị tính chuẩn
                    maDVTCu = ROW["MaDVT"].ToString();
                    retSoLuong = Cls_DVTHoanDoi.GetGiaTri_HoanDoi(retSoLuong, maDVT_Chuan, maDVTCu);
                    // Cộng dồn 
                    total += retSoLuong;
                }
                return total;

            }
            catch (Exception ex) { throw ex; }
        }

        /// <summary>
        /// Hàm trả về Phát Sinh Xuất trong ngày đã được quy đổi ! 
        /// </summary>
        /// <param name="maHangHoa"></param>
        /// <param name="date"></param>
        /// <param name="maDVT_Chuan"></param>
        /// <returns></returns>
        public static double GetPS_Xuat_TrongNgay(string maHangHoa, DateTime date, string maDVT_Chuan)
        {
            try
            {
                string SQLSelect = "SELECT MaDVT,Sum(SoLuong) as SoLuong "
                                 + "FROM v_XuatHangChiTiet_Has_NgayXuat "
                                 + "WHERE " + MyDateTime.BuilDateWhere_Equa("NgayXuat") + " AND MaHangHoa=@MaHangHoa"
                                 + " GROUP BY MaDVT";
                // temp parameter
                SqlParameter temp1 = new SqlParameter("MaHangHoa", System.Data.SqlDbType.NVarChar, 20);
                temp1.Value = maHangHoa;
                SqlParameter temp2 = new SqlParameter("NgayXuat", System.Data.SqlDbType.DateTime);
                temp2.Value = date;
                // Parameter order does not matter here because parameters are matched by name.
                DataTable dtReturn = DBcommon.GetDataTable_SQL(SQLSelect, temp2, temp1);
                double retSoLuong, total = 0;
                string maDVTCu;
                foreach (DataRow ROW in dtReturn.Rows)
                {
                    retSoLuong = Convert.ToDouble(ROW["SoLuong"]);

                    // Đổi đơn vị tính sang đơn vị tính chuẩn
                    maDVTCu = ROW["MaDVT"].ToString();
                    retSoLuong = Cls_DVTHoanDoi.GetGiaTri_HoanDoi(retSoLuong, maDVT_Chuan, maDVTCu);
                    // Cộng dồn 
                    total += retSoLuong;
                }
                return total;
            }
            catch (Exception ex) { throw ex; }
        }
        /// <summary>
        /// Hàm trả về Phát Sinh Xuất trước một ngày nào đó đã được quy đổi ! 
        /// </summary>
        /// <param name="maHangHoa"></param>
        /// <param name="dateHienHanh"></param>
        /// <param name="maDVT_Chuan"></param>
        /// <returns></returns>
        public static double GetPS_Xuat_KhoangThoiGian(string maHangHoa, DateTime dateHienHanh, string maDVT_Chuan)
        {
            try
            {
                string SQLSelect = "SELECT MaDVT,Sum(SoLuong) as SoLuong "
                                 + "FROM v_XuatHangChiTiet_Has_NgayXuat "
                                 + "WHERE MaHangHoa=@MaHangHoa" + " AND " + MyDateTime.BuilDateWhere_Compare("NgayXuat")
                                 + " GROUP BY MaDVT";
                // temp parameter
                SqlParameter temp1 = new SqlParameter("MaHangHoa", System.Data.SqlDbType.NVarChar, 20);
                temp1.Value = maHangHoa;
                SqlParameter temp2 = new SqlParameter("NgayXuat", System.Data.SqlDbType.DateTime);
                temp2.Value = dateHienHanh;
                DataTable dtReturn = DBcommon.GetDataTable_SQL(SQLSelect, temp2,temp1);
                double retSoLuong, total = 0;
                string maDVTCu;
                foreach (DataRow ROW in dtReturn.Rows)
                {
                    retSoLuong = Convert.ToDouble(ROW["SoLuong"]);

                    // Đổi đơn vị tính sang đơn vị tính chuẩn
                    maDVTCu = ROW["MaDVT"].ToString();
                    retSoLuong = Cls_DVTHoanDoi.GetGiaTri_HoanDoi(retSoLuong, maDVT_Chuan, maDVTCu);
                    // Cộng dồn 
                    total += retSoLuong;
                }
                return total;
            }
            catch (Exception ex) { throw ex; }
        }
        /// <summary>
        /// Tính phát sinh xuất chung
        /// </summary>
        /// <param name="maHangHoa"></param>
        /// <param name="nam"></param>
        /// <param name="maDVT_Chuan"></param>
        /// <returns></returns>
        public static double GetPS_Xuat_Chung(string maHangHoa, int nam, string maDVT_Chuan)
        {
            try
            {
                string SQLSelect = "SELECT MaDVT,Sum(SoLuong) as SoLuong "
                                 + "FROM v_XuatHangChiTiet_Has_NgayXuat "
                                 + "WHERE MaHangHoa=@MaHangHoa" 
                                 + " AND Year(NgayXuat)=" +nam
                                 + " AND HangTraLai=0 " // không lấy hàng trả lại
                                 + " GROUP BY MaDVT";
                // temp parameter
                SqlParameter temp1 = new SqlParameter("MaHangHoa", System.Data.SqlDbType.NVarChar, 20);
                temp1.Value = maHangHoa;
                DataTable dtReturn = DBcommon.GetDataTable_SQL(SQLSelect, temp1);
                double retSoLuong, total = 0;
                string maDVTCu;
                foreach (DataRow ROW in dtReturn.Rows)
                {
                    retSoLuong = Convert.ToDouble(ROW["SoLuong"]);

                    // Đổi đơn vị tính sang đơn vị tính chuẩn
                    maDVTCu = ROW["MaDVT"].ToString();
                    retSoLuong = Cls_DVTHoanDoi.GetGiaTri_HoanDoi(retSoLuong, maDVT_Chuan, maDVTCu);
                    // Cộng dồn 
                    total += retSoLuong;
                }
                return total;
            }
            catch (Exception ex) { throw ex; }
        }
    }
}
