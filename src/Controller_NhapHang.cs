/*
 * Saves goods-receipt (NhapHang) rows from a grid table through Cls_NhapHang, checks for repeated
 * ID_NhapHang values, and builds the next receipt number for a date. The number comes from the
 * largest stored number that GetPhieuNhapHangMax returns for that date: its first two characters
 * are dropped, the rest is incremented and padded back behind the PN prefix.
 */
using System;
using System.Data;
using Library.Business;

namespace Library.Controller
{
    public class Controller_NhapHang : Cls_NhapHang
    {
        public const string str_NameTable_Description = "Nhập hàng";
        public const string str_Key_Description = "Mã nhập hàng";


        #region ---------- SetData --------

        /// <summary>
        /// ID_NhapHang and NgayNhap are converted, so a DBNull in either throws and the save fails;
        /// GhiChu becomes an empty string when null.
        /// </summary>
        private static void setNhapHang(ref Cls_NhapHang NhapHang, DataRow dr)
        {
            NhapHang.ID_NhapHang = Convert.ToInt32(dr["ID_NhapHang"]);
            NhapHang.MaNhapHang = dr["MaNhapHang"].ToString();
            NhapHang.NgayNhap = Convert.ToDateTime(dr["NgayNhap"]);            
            NhapHang.GhiChu = dr["GhiChu"].ToString();
        }

        #endregion


        #region " ----------  Hàm cập nhật dữ liệu người dùng nhập vào -----"

        public static bool doSAVE(DataTable dtData)
        {
            try
            {
                // False means no pending changes and nothing written; the copied rows keep their
                // RowState, which picks update, insert or delete below.
                if (dtData.GetChanges() == null)
                    return false;
                foreach (DataRow dr in dtData.GetChanges().Rows)
                {
                    Cls_NhapHang ccNhapHang = new Cls_NhapHang();
                    switch (dr.RowState)
                    {
                        case DataRowState.Modified:
                            {
                                setNhapHang(ref ccNhapHang, dr);
                                // The update is located by the row's original ID_NhapHang.
                                ccNhapHang.ID_NhapHang_find = Convert.ToInt32(dr["ID_NhapHang", DataRowVersion.Original]);
                                ccNhapHang.doUpdate();
                                break;
                            }
                        case DataRowState.Added:
                            {
                                setNhapHang(ref ccNhapHang, dr);
                                ccNhapHang.doInsert();
                                break;
                            }
                        case DataRowState.Deleted:
                            {
                                // Deleted rows keep only their original version, so the ID for
                                // doDelete is read from it.
                                ccNhapHang.ID_NhapHang_find = Convert.ToInt32(dr["ID_NhapHang", DataRowVersion.Original]);
                                ccNhapHang.doDelete();
                                break;
                            }
                    }
                }
                return true;
            }
            catch
            {
                // Any error from a row's conversion or write ends the loop and reaches the caller
                // only as this single message.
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
                    String ID_NhapHang = dr["ID_NhapHang"].ToString();
                    // The current rows of the whole table are searched; the changed row finds
                    // itself, so more than one match means its ID_NhapHang repeats.
                    DataRow[] rowsFind = dtData.Select("ID_NhapHang='" + ID_NhapHang + "'");
                    if (rowsFind.Length > 1)
                    {
                        throw new Exception(Controller_Common.ThongBaoNhapBiTrung(str_Key_Description, ID_NhapHang));
                    }
                }
            }
        }

        #endregion

        #region ---------  Số phiếu nhập hàng  --------

        public static String GetPhieuNhapHangNew(DateTime date)
        {
            try
            {
                // An empty string from GetPhieuNhapHangMax starts the count at 1, which returns
                // PN001.
                String records = Cls_NhapHang.GetPhieuNhapHangMax(date);
                int stt = 1;
                if (records != String.Empty)
                {
                    // For a stored maximum of PN007, Substring(2) leaves 007, ToInt16 gives 7 and
                    // stt becomes 8, returning PN008; the format pads to three digits, and a count
                    // such as 1000 prints in full.
                    records = records.Substring(2);
                    stt = Convert.ToInt16(records) + 1;
                }
                return "PN" + stt.ToString("000");
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        #endregion
    }
}
