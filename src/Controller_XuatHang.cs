/*
 * Saves goods-issue (XuatHang) rows through Cls_XuatHang, checks for repeated ID_XuatHang values,
 * builds the next issue number for a date and returns two reports for a date. The overview report
 * adds a running number and four money columns to each issue row. It fills them from three lookups
 * per row: the customer type, the issue's total from Cls_XuatHangChiTiet and the customer's debt
 * from Controller_CongNo for the date's year. str_Key_Description also serves as the ID column
 * name.
 */
using System;
using System.Data;
using Library.Business;

namespace Library.Controller
{
    public class Controller_XuatHang : Cls_XuatHang
    {
        public const string str_NameTable_Description = "XuatHang";
        public const string str_Key_Description = "ID_XuatHang";

        /// <summary>
        /// Names of the columns GeBaoCaoXuatHang_TongQuan adds to the query result; Columns.Add
        /// throws if the result already has a column with one of these names.
        /// </summary>
        private const string fn_STT = "STT";
        private const string fn_TongTienToaHang = "TongTienToaHang";
        private const string fn_NoConLai = "NoConLai";
        private const string fn_NoLuyKe = "NoLuyKe";
        private const string fn_TongNo = "TongNo";


        #region ---------- SetData --------

        /// <summary>
        /// The ID is read from the column named by str_Key_Description; CoHoaDonDo, ThanhToan and
        /// PhiVanChuyen are converted, so a DBNull in any of them makes the save fail, and
        /// ThanhToan and PhiVanChuyen must fit in an int.
        /// </summary>
        private static void setXuatHang(ref Cls_XuatHang XuatHang, DataRow dr)
        {
            XuatHang.ID_XuatHang = Convert.ToInt32(dr[str_Key_Description]);
            XuatHang.MaXuatHang = dr["MaXuatHang"].ToString();
            XuatHang.NgayXuat = Convert.ToDateTime(dr["NgayXuat"]);            
            XuatHang.MaKhachHang = dr["MaKhachHang"].ToString();
            XuatHang.TenKhachHang = dr["TenKhachHang"].ToString();
            XuatHang.CoHoaDonDo = Convert.ToBoolean(dr["CoHoaDonDo"]);
            XuatHang.NguoiNhanTien = dr["NguoiNhanTien"].ToString();            
            XuatHang.ThanhToan = Convert.ToInt32(dr["ThanhToan"]);
            XuatHang.PhiVanChuyen = Convert.ToInt32(dr["PhiVanChuyen"]);
        }

        #endregion


        #region " ----------  Hàm cập nhật dữ liệu người dùng nhập vào -----"

        public static bool doSAVE(DataTable dtData)
        {
            try
            {
                // Nothing pending returns false; the copied change set keeps each RowState for the
                // switch.
                if (dtData.GetChanges() == null)
                    return false;
                foreach (DataRow dr in dtData.GetChanges().Rows)
                {
                    Cls_XuatHang ccXuatHang = new Cls_XuatHang();
                    switch (dr.RowState)
                    {
                        case DataRowState.Modified:
                            {
                                setXuatHang(ref ccXuatHang, dr);
                                // The key for the update comes from the original ID value of the
                                // row.
                                ccXuatHang.ID_XuatHang_find = Convert.ToInt32(dr[str_Key_Description, DataRowVersion.Original]);
                                ccXuatHang.doUpdate();
                                break;
                            }
                        case DataRowState.Added:
                            {
                                setXuatHang(ref ccXuatHang, dr);
                                ccXuatHang.doInsert();
                                break;
                            }
                        case DataRowState.Deleted:
                            {
                                // Deleted rows are readable only through their original version.
                                ccXuatHang.ID_XuatHang_find = Convert.ToInt32(dr[str_Key_Description, DataRowVersion.Original]);
                                ccXuatHang.doDelete();
                                break;
                            }
                    }
                }
                return true;
            }
            catch
            {
                // Any error ends the loop at the failing row and reaches the caller only as this
                // message.
                throw new Exception("Quá trình lưu dữ liệu bị lỗi, xin vui lòng kiểm tra lại. \r -> Click nút [nạp lại dữ liệu] để nhập lại !");
            }
        }

        #endregion



        #region ---------   Hàm kiểm tra xem có bị null ko -----------

        /// <summary>
        /// kiem tra du lieu va loi
        /// </summary>
        public static void doCHECK(DataTable dtData)
        {
            if (dtData.GetChanges() == null)
                return;
            DataRowCollection dtRows = dtData.GetChanges().Rows;
            foreach (DataRow dr in dtRows)
            {
                if (dr.RowState != DataRowState.Deleted)
                {
                    String ID_XuatHang = dr[str_Key_Description].ToString();
                    // The current rows of the whole table are searched and each changed row
                    // matches itself, so a count above one is a repeat.
                    DataRow[] rowsFind = dtData.Select("ID_XuatHang='" + ID_XuatHang + "'");
                    if (rowsFind.Length > 1)
                    {
                        throw new Exception(Controller_Common.ThongBaoNhapBiTrung(str_Key_Description, ID_XuatHang));
                    }
                }
            }
        }

        #endregion

        #region ---------  Số phiếu xuất hàng  --------

        public static String GetPhieuXuatHangNew(DateTime date)
        {
            try
            {
                String records = Cls_XuatHang.GetPhieuXuatHangMax(date);
                int stt = 1;
                // No stored maximum gives PX001; a stored PX012 loses its first two characters,
                // becomes 12, then 13, and returns PX013.
                if (records != String.Empty)
                {
                    records = records.Substring(2);
                    stt = Convert.ToInt16(records) + 1;
                }
                return "PX" + stt.ToString("000");
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        #endregion

        #region ------  Lấy loại thanh toán
        public static int GetThanhToan(int IdXuatHang)
        {
            try
            {
                DataTable dtXuat = Cls_XuatHang.getDataTable_My(IdXuatHang);
                // Any failure, including no row for the ID, returns 0, the same as a stored
                // ThanhToan of 0.
                return Convert.ToInt32(dtXuat.Rows[0]["ThanhToan"]);
            }
            catch
            {
                return 0;
            }
        }

        #endregion

        #region ---  Báo cáo bán hàng
        public static DataTable GetBaoCaoBanHang_Stand(DateTime date)
        {
            try
            {
                DataTable dtSource = Cls_XuatHang.GetXuatHang_TheoNgayXuat(date);               
                return dtSource;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        #endregion

        #region ---  Báo cáo bán hàng : Báo cáo xuất hàng tổng quan
        public static DataTable GeBaoCaoXuatHang_TongQuan(DateTime date)
        {
            try
            {
                DataTable dt = Cls_XuatHang.GetData_XuatHang_BaoCaoXuatHang_TongQuan(date);

                // thêm cột
                dt.Columns.Add(fn_STT,typeof(short));
                dt.Columns.Add(fn_TongTienToaHang, typeof(Double));
                dt.Columns.Add(fn_NoConLai, typeof(Double));
                dt.Columns.Add(fn_NoLuyKe, typeof(Double));
                dt.Columns.Add(fn_TongNo, typeof(Double));

                int stt_rec = 1;
                String makhach = string.Empty;
                int idxuat;
                Double tongtientoahang, sotienthanhtoan, phivanchuyen, noconlai, luyke, tongno;
                Boolean IsBanLe;
                foreach (DataRow row in dt.Rows)
                {
                    makhach = row["MaKhachHang"].ToString();
                    idxuat = Convert.ToInt32(row[str_Key_Description]);
                    IsBanLe = Controller_KhachHang.IsBanLe(makhach);
                    // Three lookups run for every row, so the report makes three further calls per
                    // issue.
                    tongtientoahang = Cls_XuatHangChiTiet.GetTongTienToaHang(idxuat);
                    sotienthanhtoan = Convert.ToDouble(row["ThanhToan"]);
                    phivanchuyen = Convert.ToDouble(row["PhiVanChuyen"]);
                    // Example: a total of 1,000,000, transport 50,000 and payment 800,000 leave
                    // noconlai at 250,000.
                    noconlai = tongtientoahang + phivanchuyen - sotienthanhtoan;

                    luyke = Controller_CongNo.GetSoTienNo(makhach, date.Year);
                    // With a GetSoTienNo result of 900,000, luyke becomes 650,000 and tongno
                    // 900,000, so tongno equals the value GetSoTienNo returned.
                    luyke = luyke - noconlai;
                    tongno = noconlai + luyke;
                    // For a customer for whom IsBanLe is true, only noconlai is kept; both
                    // accumulated columns show 0.
                    if (IsBanLe)
                    {
                        luyke = 0;
                        tongno = 0;
                    }

                    // STT counts from 1 in the order the rows come back from the query.
                    row[fn_STT] = stt_rec;
                    row[fn_TongTienToaHang] = tongtientoahang;
                    row[fn_NoConLai] = noconlai;
                    row[fn_NoLuyKe] = luyke;
                    row[fn_TongNo] = tongno;

                    stt_rec++;                  
                }               
               
                return dt;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        #endregion
    }
}
