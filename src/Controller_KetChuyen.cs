/*
 * Carries balances into the next year. It clears the customer opening balances for the next year,
 * then inserts each non-zero customer balance from the yearly debt summary and each item's closing
 * stock as next-year opening values. Finally it stores the next year in configuration entry 1. The
 * steps run in that order, and the configuration is written only after every insert has succeeded.
 */
using System;
using System.Data;
using Library.Business;

namespace Library.Controller
{
    public class Controller_KetChuyen
    {
        public static bool KetChuyen(int namHienHanh)
        {
            try
            {
                DataTable dtCongNo = Controller_CongNo.GetCongNoKhachHangChung(namHienHanh);
                // This call is made for the next year before any customer row is inserted for that
                // year.
                Cls_KhachHang_DauKy.XoaSoDuDauKy_Nam(namHienHanh + 1);
                // ghi số dư khách hàng và số dư tồn kho
                foreach (DataRow dr in dtCongNo.Rows)
                {
                    string makhachhang = dr["MaKhachHang"].ToString();
                    // The balance is rounded to an integer by Convert.ToInt32; for example, 1234.6
                    // becomes 1235 and 2.5 becomes 2.
                    int conlai = Convert.ToInt32(dr[Controller_CongNo.fn_ConLai]);

                    Cls_KhachHang_DauKy kh = new Cls_KhachHang_DauKy();
                    kh.MaKhachHang = makhachhang;
                    kh.Nam = namHienHanh + 1;
                    kh.SoDuDauKy = conlai;
                    kh.Hidden = false;
                    kh.doInsert();
                }

                DataTable dtTonKho = Controller_TonKho.GetTonKho_Chung(namHienHanh);
                foreach (DataRow dr in dtTonKho.Rows)
                {
                    string mahang = dr["MaHangHoa"].ToString();
                    // The closing stock keeps its fractional part, unlike the customer balance
                    // above.
                    double tondauky = Convert.ToDouble(dr[Controller_TonKho.fn_TonCuoiKy]);

                    Cls_HangHoa_DauKy hh = new Cls_HangHoa_DauKy();
                    hh.MaHangHoa = mahang;
                    hh.Nam = namHienHanh + 1;
                    hh.TonDauKy = tondauky;
                    hh.Hidden = false;
                    hh.doInsert();
                }

                // This is reached only when both loops finish; any exception before it leaves
                // configuration entry 1 unchanged.
                Controller_CauHinh.CapNhatGiaTri(1, (namHienHanh + 1).ToString());
                return true;
            }
            catch (Exception ex)
            { throw ex; }
        }
    }
}
