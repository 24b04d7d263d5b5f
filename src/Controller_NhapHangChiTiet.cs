/*
 * Builds a goods-receipt detail grid with one row per goods item, filled with the saved quantity,
 * unit and detail key for a receipt. An id of 0 gives all-zero quantities. It saves the edited
 * grid back by row state. A modified row is inserted or updated depending on whether it had a
 * saved quantity before editing, and an added row is written only when its quantity is above 0.
 * doCHECK rejects detail keys that appear more than once in the table.
 */
using System;
using System.Data;
using Library.Business;

namespace Library.Controller
{
    public class Controller_NhapHangChiTiet : Cls_NhapHangChiTiet
    {
        public const string str_NameTable_Description = "NhapHangChiTiet";
        public const string str_Key_Description = "ID_NhapHangCT";

        #region phương thức sử dụng

        public static DataTable GetDataForNhapHangChiTiet(int idNhapHang)
        {
            // The method starts from an empty table with the detail schema, then adds two
            // display-only columns.
            DataTable dt = Cls_NhapHangChiTiet.getDataTable_NULL();
            dt.Columns.Add("MoTaLoaiHang", typeof(string));
            dt.Columns.Add("TenHangHoa", typeof(string));

            DataTable dtHangHoa = Cls_HangHoa.GetView_HangHoa_Has_TenLoaiHangHoa();
            string mahang = string.Empty;
            if (dtHangHoa.Rows.Count > 0)
            {
                foreach (DataRow dr in dtHangHoa.Rows)
                {
                    mahang = dr["MaHangHoa"].ToString();
                    DataRow drRow = dt.NewRow();
                    drRow["MaHangHoa"] = dr["MaHangHoa"];
                    drRow["TenHangHoa"] = dr["TenHangHoa"];
                    // The price is always 0 here and in setNhapHangChiTiet, so detail lines carry
                    // no price.
                    drRow["DonGia"] = 0;
                    // An id of 0 means there is no saved receipt, so quantities start at 0 without
                    // a lookup.
                    if (idNhapHang == 0)
                        drRow["SoLuong"] = 0;
                    else
                    {
                        double sl = Cls_NhapHangChiTiet.GetSoLuong(idNhapHang, mahang);
                        drRow["SoLuong"] = sl;

                        // The detail key is only set when a saved line exists, so items with
                        // quantity 0 keep the grid's temporary key.
                        if (sl > 0)
                            drRow[str_Key_Description] = Cls_NhapHangChiTiet.Get_ID_NhapHangCT(idNhapHang, mahang);
                    }
                    drRow["MoTaLoaiHang"] = dr["MoTaLoaiHang"];
                    // The unit saved on the receipt line wins when it is non-empty; otherwise the
                    // item's default unit is used. This lookup runs even when idNhapHang is 0.
                    string maDVT = Cls_NhapHangChiTiet.GetMaDVT(idNhapHang, mahang);
                    if (maDVT.Length > 0)
                        drRow["MaDVT"] = maDVT;
                    else
                        drRow["MaDVT"] = dr["MaDVT"].ToString();

                    // Rows added this way stay in the Added state until AcceptChanges is called on
                    // the table; while in that state, doSAVE treats them as new lines.
                    dt.Rows.Add(drRow);
                }
            }
            return dt;
        }
        
        #endregion phương thức sử dụng

        #region phương thức lưu

        private static void setNhapHangChiTiet(ref Cls_NhapHangChiTiet NhapHangChiTiet, DataRow dr)
        {
            NhapHangChiTiet.MaHangHoa = dr["MaHangHoa"].ToString();
            NhapHangChiTiet.DonGia = 0;
            NhapHangChiTiet.SoLuong = Convert.ToDouble(dr["SoLuong"]);
            NhapHangChiTiet.MaDVT = dr["MaDVT"].ToString();
        }

        public static bool doSAVE(int id_NhapHang, DataTable dtData)
        {
            try
            {
                if (dtData.GetChanges() == null) return false;
                foreach (DataRow dr in dtData.GetChanges().Rows)
                {
                    Cls_NhapHangChiTiet NhapHangChiTiet = new Cls_NhapHangChiTiet();
                    switch (dr.RowState)
                    {
                        case DataRowState.Modified:
                            setNhapHangChiTiet(ref NhapHangChiTiet, dr);
                            // The stored line is found by receipt id and item code, not by the key
                            // held in the grid row.
                            NhapHangChiTiet.ID_NhapHangCT_find = Cls_NhapHangChiTiet.Get_ID_NhapHangCT(id_NhapHang, NhapHangChiTiet.MaHangHoa);
                            NhapHangChiTiet.ID_NhapHang = id_NhapHang;

                            // khi người dùng gõ số miệt mài
                            // lần đầu tiên thì không edit được, vì không có dữ liệu cũ
                            // bỏ qua trình tự update, ta tạm thời đi insert lần đấu
                            double soluong = Convert.ToDouble(dr["SoLuong", DataRowVersion.Original]);
                            // An original quantity of 0 means no saved line exists, so 0 → 5
                            // inserts while 5 → 8 updates. 5 → 0 also updates, storing 0 instead
                            // of deleting the line.
                            if (soluong == 0)
                                NhapHangChiTiet.doInsert();
                            else
                                NhapHangChiTiet.doUpdate();

                            break;

                        case DataRowState.Added:
                            setNhapHangChiTiet(ref NhapHangChiTiet, dr);
                            NhapHangChiTiet.ID_NhapHang = id_NhapHang;
                            // New rows left at quantity 0 are not written.
                            if (NhapHangChiTiet.SoLuong > 0)
                                NhapHangChiTiet.doInsert();
                            break;

                        case DataRowState.Deleted:
                            // The delete uses the detail key from the row's Original values, which
                            // exist only on a deleted row.
                            NhapHangChiTiet.ID_NhapHangCT_find = Convert.ToInt32(dr[str_Key_Description, DataRowVersion.Original]);
                            NhapHangChiTiet.doDelete();
                            break;
                    }
                }
                return true;
            }
            catch
            {
                throw new Exception("Quá trình lưu dữ liệu bị lỗi, xin vui lòng kiểm tra lại. \r -> Click nút [nạp lại dữ liệu] để nhập lại !");
            }
        }

        public static void doCHECK(DataTable dtData)
        {
            if (dtData.GetChanges() == null) return;
            DataRowCollection drc = dtData.GetChanges().Rows;
            foreach (DataRow dr in drc)
            {
                if (dr.RowState == DataRowState.Deleted) continue;
                string stt = dr[str_Key_Description].ToString();
                // The result includes the row itself, so a length above 1 means another row in the
                // table carries the same key.
                DataRow[] rs = dtData.Select("ID_NhapHangCT='" + stt + "'");
                if (rs.Length > 1)
                {
                    throw new Exception(Controller_Common.ThongBaoNhapBiTrung(str_Key_Description, stt));
                }
            }
        }

        #endregion
    }
}
