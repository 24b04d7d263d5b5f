/*
 * Builds sales-detail reports from shipment lines and saves grid edits of those lines. doSAVE and
 * doCHECK follow the pending-changes pattern: changed keys must be unique, then each row becomes
 * an insert, update or delete. The report builders share one technique. They scan the rows once,
 * treat consecutive rows with the same MaHangHoa as a group, and when the next row's item differs
 * they sum the group's quantities and join them into a text expression such as "10 + 12.5".
 * GetBaoCao_DataXuatHangChiTiet_NgayXuat reuses the per-invoice builder and adds each invoice's
 * payment status.
 */
using System;
using System.Linq;
using System.Data;
using Library.Business;
using System.Windows;
using RenviRex;

namespace Library.Controller
{
    public class Controller_XuatHangChiTiet :Cls_XuatHangChiTiet
    {
        public const string str_NameTable_Description = "XuatHangChiTiet";
        public const string str_Key_Description = "ID_XuatHang_CT";
        /// <summary>
        /// These are column names shared by the report tables built below, so readers of the
        /// results can use the same names.
        /// </summary>
        public static string fn_PhepToan = "PhepToan";
        public static string fn_Value = "Value";
        public static string fn_STT = "STT";
        public static string fn_ThanhTien = "ThanhTien";
        public static string fn_ConNoLai = "ConNoLai";
        public static string fn_TinhTrang_ConNo = "TinhTrang_ConNo";
        /// <summary>
        /// str_add separates quantities in the Value text and is trimmed off the end of each group,
        /// and str_equa comes before a total.
        /// </summary>
        private const string str_add = " + ";
        private const string str_equa = " = ";

        #region Xu ly day du lieu vao table excel

        private static void setXuatHangChiTiet(ref Cls_XuatHangChiTiet XuatHangChiTiet, DataRow dr)
        {
            // Each copied column must be non-null, because Convert throws InvalidCastException on
            // DBNull.
            XuatHangChiTiet.ID_XuatHang_CT = Convert.ToInt32(dr[str_Key_Description]);
            XuatHangChiTiet.ID_XuatHang = Convert.ToInt32(dr["ID_XuatHang"]);
            XuatHangChiTiet.MaHangHoa = dr["MaHangHoa"].ToString();
            XuatHangChiTiet.SoLuong = Convert.ToDouble(dr["SoLuong"]);
            XuatHangChiTiet.DonGia = Convert.ToInt32(dr["DonGia"]);
            XuatHangChiTiet.MaDVT = dr["MaDVT"].ToString();
            XuatHangChiTiet.HangTraLai = Convert.ToBoolean(dr["HangTraLai"]);
        }

        public static bool doSAVE(DataTable dtData)
        {
            try
            {
                // With no pending changes this returns false and writes nothing.
                if (dtData.GetChanges() == null) return false;
                foreach (DataRow dr in dtData.GetChanges().Rows)
                {
                    Cls_XuatHangChiTiet XuatHangChiTiet = new Cls_XuatHangChiTiet();
                    switch (dr.RowState)
                    {
                        case (DataRowState.Modified):
                            setXuatHangChiTiet(ref XuatHangChiTiet, dr);
                            // The original key version lets an edited ID_XuatHang_CT update the
                            // row stored under its old value.
                            XuatHangChiTiet.ID_XuatHang_CT_find = Convert.ToInt32(dr[str_Key_Description, DataRowVersion.Original]);
                            XuatHangChiTiet.doUpdate();
                            break;
                        case (DataRowState.Added):
                            setXuatHangChiTiet(ref XuatHangChiTiet, dr);
                            XuatHangChiTiet.doInsert();
                            break;
                        case (DataRowState.Deleted):
                            // Deleted rows can only be read through DataRowVersion.Original.
                            XuatHangChiTiet.ID_XuatHang_CT_find = Convert.ToInt32(dr[str_Key_Description, DataRowVersion.Original]);
                            XuatHangChiTiet.doDelete();
                            break;
                    }
                }
                return true;
            }
            catch
            {
                // Every failure becomes this one message, and rows processed before it have
                // already been passed to the business class.
                throw new Exception("Quá trình lưu dữ liệu bị lỗi, xin vui lòng kiểm tra lại. \r -> Click nút [nạp lại dữ liệu] để nhập lại !");
            }
        }

        /// <summary>
        /// Rejects a changed ID_XuatHang_CT that occurs more than once in the table; deleted
        /// changes are skipped.
        /// </summary>
        public static void doCHECK(DataTable dtData)
        {
            if (dtData.GetChanges() == null) return;
            DataRowCollection drc = dtData.GetChanges().Rows;
            foreach (DataRow dr in drc)
            {
                if (dr.RowState == DataRowState.Deleted)
                    continue;
                string strKey = dr[str_Key_Description].ToString();
                // Select sees the whole table's current rows, so the changed row matches itself; a
                // count above one means another live row shares the key.
                DataRow[] drF = dtData.Select(str_Key_Description + "='" + strKey + "'");
                if (drF.Length > 1)
                {
                    throw new Exception(Controller_Common.ThongBaoNhapBiTrung(str_Key_Description, strKey));
                }
            }
        }

        #endregion

        #region Báo cáo xuất hàng theo Khách hàng

        /// <summary>
        /// Value is a string because it holds the quantity expression rather than a number.
        /// </summary>
        private static DataTable CreateDataTable_BaoCaoXuatHang_TheoKhachHang()
        {
            DataTable dt = new DataTable();
            dt.Columns.Add("MaHangHoa", typeof(string));
            dt.Columns.Add("TenHangHoa", typeof(string));
            dt.Columns.Add(fn_PhepToan, typeof(string));
            dt.Columns.Add(fn_Value, typeof(string));
            dt.Columns.Add("DonGia", typeof(int));
            dt.Columns.Add("ID_XuatHang", typeof(Int32));
            dt.Columns.Add(fn_ThanhTien, typeof(int));
            return dt;
        }

        /// <summary>
        /// In this schema SoLuong keeps the numeric total for each item, next to the text in Value.
        /// </summary>
        private static DataTable CreateDataTable_BaoCaoXuatHang_TheoNgay()
        {
            DataTable dt = new DataTable();
            dt.Columns.Add("MaHangHoa", typeof(string));
            dt.Columns.Add("TenHangHoa", typeof(string));
            dt.Columns.Add(fn_PhepToan, typeof(string));
            dt.Columns.Add(fn_Value, typeof(string));
            dt.Columns.Add("SoLuong", typeof(double));
            dt.Columns.Add("TenDVT", typeof(string));
            dt.Columns.Add(fn_ThanhTien, typeof(int));
            return dt;
        }

        public static DataTable GetBaoCaoNhatKyBanHangTheoMaKhachHang(string maKhachHang,DateTime tuNgay,DateTime denNgay)
        {
            DataTable dtTable = Cls_XuatHangChiTiet.GetPro_NhatKyBanHangTheoMaKH(maKhachHang,tuNgay,denNgay);
            DataView dv = dtTable.DefaultView;
            // This gives the distinct invoice IDs, and the loop below runs once for each.
            DataTable dt = dv.ToTable(true, new string[] { "ID_XuatHang" });
            // DefaultView returns the same view object, so dv is reused here. The filter on -1
            // copies the source columns into dtNew, which then receives the built rows and an
            // extra Value column.
            dv = dtTable.DefaultView;
            dv.RowFilter = "ID_XuatHang=-1";
            DataTable dtNew = dv.ToTable();
            dtNew.Columns.Add(fn_Value, typeof(string));
            foreach (DataRow dr in dt.Rows)
            {
                int ID_XuatHang = Convert.ToInt32(dr["ID_XuatHang"]);
                // Filtering the shared view again leaves only this invoice's lines.
                dv.RowFilter = "ID_XuatHang=" + ID_XuatHang;
                DataTable dtData = dv.ToTable();
                double SoLuong = 0;
                string SoLuong_STR = string.Empty;
                for (int i = 0; i < dtData.Rows.Count; i++)
                {
                    string MaHangHoa_Old = dtData.Rows[i]["MaHangHoa"].ToString();
                    string MaHangHoa_New = string.Empty;
                    string DVT = dtData.Rows[i]["MaDVT"].ToString();
                    bool TL = Convert.ToBoolean(dtData.Rows[i]["HangTraLai"]);
                    // The quantity is added before the item test, so the current row is included;
                    // returned lines (HangTraLai) are only labelled in the text and are still
                    // added as positive amounts.
                    SoLuong += Convert.ToDouble(dtData.Rows[i]["SoLuong"]);
                    
                    // The last row has no successor, so MaHangHoa_New stays empty and differs from
                    // any item code, which closes the final group.
                    if (i < dtData.Rows.Count - 1)
                    {
                        MaHangHoa_New = dtData.Rows[i + 1]["MaHangHoa"].ToString();
                    }
                    // This is the group boundary. Items are grouped only while adjacent, so the
                    // same item split by another one gives two output rows.
                    if (MaHangHoa_Old != MaHangHoa_New)
                    {
                        SoLuong_STR += dtData.Rows[i]["SoLuong"].ToString() + Get_STR_TraLai(TL) + str_add;
                        DataRow datarow = dtNew.NewRow();
                        datarow["ID_XuatHang"] = ID_XuatHang;
                        datarow["MaHangHoa"] = dtData.Rows[i]["MaHangHoa"].ToString();
                        datarow["TenHangHoa"] = dtData.Rows[i]["TenHangHoa"].ToString();
                        datarow["NgayXuat"] = dtData.Rows[i]["NgayXuat"].ToString();
                        datarow["ThanhToan"] = dtData.Rows[i]["ThanhToan"].ToString();
                        datarow["PhiVanChuyen"] = dtData.Rows[i]["PhiVanChuyen"].ToString();
                        datarow["MaDVT"] = dtData.Rows[i]["MaDVT"].ToString();
                        // SoLuong here holds the group's last line only, while the group total
                        // goes into Value and ThanhTien.
                        datarow["SoLuong"] = dtData.Rows[i]["SoLuong"].ToString();
                        datarow[fn_ConNoLai] = dtData.Rows[i][fn_ConNoLai].ToString();
                        // Drops the trailing " + ", so "10 + 12.5 + " becomes "10 + 12.5".
                        string VsSLKG = SoLuong_STR.Substring(0, SoLuong_STR.Length - str_add.Length);
                        string KG = string.Empty;
                        string KG_ = string.Empty;
                        // Only KG adds a line count and a total: "10 + 12.5" splits on '+' into 2
                        // pieces, giving "10 + 12.5 (2b) = 22.5" before the unit name.
                        if (DVT == "KG")
                        {
                            string[] KG_Ar = VsSLKG.Split('+');
                            int KG_Len = KG_Ar.Length;
                            if (KG_Len > 0)
                                KG_ = " (" + KG_Len + "b)";
                            KG = KG_ + str_equa + SoLuong.ToString();
                        }
                        datarow[fn_Value] = VsSLKG + KG + " " + Controller_DVT.GetTenDVT(DVT);
                        // DonGia is read from the group's last line and multiplied by the whole
                        // group's quantity, for example 22.5 × 20000 = 450000.
                        int DonGia = Convert.ToInt32(dtData.Rows[i]["DonGia"]);
                        datarow["DonGia"] = DonGia;
                        datarow[fn_ThanhTien] = DonGia*SoLuong;
                        dtNew.Rows.Add(datarow);
                        // Both accumulators are reset so the next group starts from zero.
                        SoLuong_STR = string.Empty;
                        SoLuong = 0;
                    }
                    else
                    {
                        // Same item as the next row, so the quantity joins the text and the row is
                        // not emitted yet.
                        SoLuong_STR += dtData.Rows[i]["SoLuong"].ToString() + Get_STR_TraLai(TL) + str_add;
                    }
                }
            }
            DataTableHelper.AddSTT_HasGroup(ref dtNew, "ID_XuatHang");
            // Bracketed notes are stripped from product names before the table is returned.
            return GetLoaiBoChuThichTenHangHoa(dtNew);
        }

        public static DataTable GetBaoCao_DataXuatHangChiTiet(int idXuatHang)
        {
            DataTable dt = CreateDataTable_BaoCaoXuatHang_TheoKhachHang();
            // The grouping below only merges lines with the same MaHangHoa when they are adjacent
            // in this result.
            DataTable dtData = Cls_XuatHangChiTiet.GetXuatHangChiTiet_SortMaHangHoa(idXuatHang);
            string SoLuong_STR = string.Empty;
            double SoLuong = 0;
            for (int i = 0; i < dtData.Rows.Count; i++)
            {
                string MaHangHoa_Old = dtData.Rows[i]["MaHangHoa"].ToString();
                string MaHangHoa_New = string.Empty;
                string DVT = dtData.Rows[i]["MaDVT"].ToString();
                bool TL = Convert.ToBoolean(dtData.Rows[i]["HangTraLai"]);
                SoLuong += Convert.ToDouble(dtData.Rows[i]["SoLuong"]);
                if (i < dtData.Rows.Count - 1)
                {
                    MaHangHoa_New = dtData.Rows[i + 1]["MaHangHoa"].ToString();
                }
                if (MaHangHoa_Old != MaHangHoa_New)
                {
                    SoLuong_STR += dtData.Rows[i]["SoLuong"].ToString() + Get_STR_TraLai(TL) + str_add;
                    DataRow datarow = dt.NewRow();
                    datarow["ID_XuatHang"] = idXuatHang;
                    datarow["MaHangHoa"] = dtData.Rows[i]["MaHangHoa"].ToString();
                    datarow["TenHangHoa"] = dtData.Rows[i]["TenHangHoa"].ToString();
                    // PhepToan is set to str_equa on every row of this report.
                    datarow[fn_PhepToan] = str_equa;
                    string VsSLKG = SoLuong_STR.Substring(0, SoLuong_STR.Length - str_add.Length);
                    string KG = string.Empty;
                    string KG_ = string.Empty;
                    if (DVT == "KG")
                    {
                        string[] KG_Ar = VsSLKG.Split('+');
                        int KG_Len = KG_Ar.Length;
                        if (KG_Len > 0)
                            KG_ = " (" + KG_Len + "b)";
                        KG = KG_ + str_equa + SoLuong.ToString();
                    }
                    // This uses the same Value format as the customer journal: two KG lines of 3
                    // and 4 give "3 + 4 (2b) = 7", then a space and the unit name.
                    datarow[fn_Value] = VsSLKG + KG + " " + Controller_DVT.GetTenDVT(DVT);
                    int DonGia = Convert.ToInt32(dtData.Rows[i]["DonGia"]);
                    datarow["DonGia"] = DonGia;
                    // The price of the group's last line is applied to the summed quantity.
                    datarow[fn_ThanhTien] = DonGia * SoLuong;
                    dt.Rows.Add(datarow);
                    SoLuong_STR = string.Empty;
                    SoLuong = 0;
                }
                else
                {
                    SoLuong_STR += dtData.Rows[i]["SoLuong"].ToString() + Get_STR_TraLai(TL) + str_add;
                }
            }
            return dt;
        }

        /// <summary>
        /// This label is appended after each returned quantity in the Value text and is empty for
        /// ordinary lines.
        /// </summary>
        private static string Get_STR_TraLai(bool tl)
        {
            if (tl)
                return "[Trả lại]";
            else
                return string.Empty;
        }

        public static DataTable GetBaoCao_DataXuatHangChiTietTheoKhachHang_NgayXuat(DateTime dateFrom,DateTime dateTo)
        {
            return null;
        }

        public static DataTable GetBaoCao_DataXuatHangChiTiet_NgayXuat(DateTime date)
        {
            // The per-invoice detail schema gets two extra columns: STT, which carries the invoice
            // number with the customer and status, and TinhTrang_ConNo.
            DataTable dtNew = CreateDataTable_BaoCaoXuatHang_TheoKhachHang();
            dtNew.Columns.Add(fn_STT, typeof(string));
            dtNew.Columns.Add(fn_TinhTrang_ConNo, typeof(bool));
            DataTable dtTable = Cls_XuatHang.GetXuatHang_TheoNgayXuat(date);            
            for (int i = 0; i < dtTable.Rows.Count; i++)
            {
                int ID_XuatHang = Convert.ToInt32(dtTable.Rows[i]["ID_XuatHang"]);
                decimal ThanhToan = Convert.ToDecimal(dtTable.Rows[i]["ThanhToan"]);
                decimal PhiVanChuyen = Convert.ToDecimal(dtTable.Rows[i]["PhiVanChuyen"]);
                // Each invoice's lines are grouped by the per-invoice builder, so its rows and
                // totals match the single-invoice report.
                DataTable dt = GetBaoCao_DataXuatHangChiTiet(ID_XuatHang);
                decimal DoanhThu;
                // Compute returns DBNull when the invoice has no lines; its ToString is empty, and
                // that is mapped to zero revenue.
                object DoanhThu_Obj = dt.Compute("SUM(ThanhTien)", "");
                if (DoanhThu_Obj.ToString() == "")
                    DoanhThu = 0;
                else
                    DoanhThu = Convert.ToDecimal(DoanhThu_Obj);
                DoanhThu += PhiVanChuyen;
                decimal ConNo = DoanhThu - ThanhToan;
                string TinhTrang = string.Empty;
                // The status is "fully paid" only when nothing is owed on a positive revenue, and
                // zero revenue means no price was entered. Otherwise the paid and owed amounts are
                // listed, so an overpayment with ConNo below zero shows only the paid amount.
                if (ConNo == 0 && DoanhThu > 0)
                    TinhTrang = "(Đã thanh toán xong)";
                else
                    if (DoanhThu == 0)
                        TinhTrang = "(Chưa ghi giá)";
                else
                    {
                        if (ThanhToan > 0)
                            TinhTrang = " Đã thanh toán:" + ThanhToan.ToString("#,0");
                        if (ConNo > 0)
                        {
                            if (TinhTrang.Length > 0)
                                TinhTrang += ", ";
                            TinhTrang += " Còn nợ: " + ConNo.ToString("#,0");
                        }
                        TinhTrang = " |====>" + TinhTrang;
                    }
                string TenKhachHang = dtTable.Rows[i]["TenKhachHang"].ToString();
                string TenKhachHang_New = TenKhachHang + " " + TinhTrang;
                // Every detail row repeats the numbered label, such as "01 - " plus customer and
                // status. An invoice with no lines adds no rows but still uses up its number.
                foreach (DataRow dr in dt.Rows)
                {
                    DataRow datarow = dtNew.NewRow();
                    datarow[fn_STT] = (i + 1).ToString("00") + " - " + TenKhachHang_New;
                    datarow["MaHangHoa"] = dr["MaHangHoa"];
                    datarow["TenHangHoa"] = dr["TenHangHoa"];
                    datarow[fn_PhepToan] = dr[fn_PhepToan];
                    datarow[fn_Value] = dr[fn_Value];
                    datarow["DonGia"] = dr["DonGia"];
                    datarow["ID_XuatHang"] = dr["ID_XuatHang"];
                    datarow[fn_ThanhTien] = dr[fn_ThanhTien];
                    // The flag is true only while money is still owed.
                    if (ConNo > 0)
                        datarow[fn_TinhTrang_ConNo] = true;
                    else
                        datarow[fn_TinhTrang_ConNo] = false;
                    dtNew.Rows.Add(datarow);
                }
                
            }
            return dtNew;
        }

        #endregion

        #region Báo cáo xuất hàng Trong Ngày

        public static DataTable GetBaoCao_XuatHangTrongNgay(DateTime date)
        {
            DataTable dtNew = CreateDataTable_BaoCaoXuatHang_TheoNgay();
            string SoLuong_STR = string.Empty;
            // These are the lines for the date across all customers, grouped by adjacent MaHangHoa
            // as in the other reports.
            DataTable dtData = Cls_XuatHangChiTiet.GetXuatHangChiTiet_BaoCaoXuatHang(date);
            double ThanhTien = 0;
            double SoLuong = 0;
            for (int i = 0; i < dtData.Rows.Count; i++)
            {
                string MaHangHoa_Old = dtData.Rows[i]["MaHangHoa"].ToString();
                string MaHangHoa_New = string.Empty;
                SoLuong += Convert.ToDouble(dtData.Rows[i]["SoLuong"]);
                // The amount is summed line by line, so lines of one item at different prices
                // total correctly: 5 at 100 plus 3 at 120 gives SoLuong 8 and ThanhTien 860.
                ThanhTien += Convert.ToDouble(dtData.Rows[i]["DonGia"]) * Convert.ToDouble(dtData.Rows[i]["SoLuong"]);
                if (i < dtData.Rows.Count - 1)
                {
                    MaHangHoa_New = dtData.Rows[i + 1]["MaHangHoa"].ToString();
                }
                if (MaHangHoa_Old != MaHangHoa_New)
                {
                    DataRow datarow = dtNew.NewRow();
                    // Each line adds its quantity, unit name and customer in parentheses, followed
                    // by " + ".
                    SoLuong_STR += dtData.Rows[i]["SoLuong"].ToString() + " " + dtData.Rows[i]["TenDVT"].ToString() + " (" + dtData.Rows[i]["TenKhachHang"].ToString() + ") + ";
                    // Removes the trailing " + ".
                    datarow[fn_Value] = SoLuong_STR.Substring(0, SoLuong_STR.Length - str_add.Length);
                    datarow["MaHangHoa"] = dtData.Rows[i]["MaHangHoa"].ToString();
                    datarow["SoLuong"] = SoLuong;
                    // The unit name comes from the product record, not from the lines.
                    datarow["TenDVT"] = Cls_HangHoa.GetTenDVT(MaHangHoa_Old);
                    datarow[fn_ThanhTien] = ThanhTien;
                    datarow["TenHangHoa"] = dtData.Rows[i]["TenHangHoa"].ToString();
                    dtNew.Rows.Add(datarow);
                    SoLuong_STR = string.Empty;
                    // All three accumulators are reset before the next item's group.
                    ThanhTien = 0;
                    SoLuong = 0;
                }
                else
                {
                    SoLuong_STR += dtData.Rows[i]["SoLuong"].ToString() + " " + dtData.Rows[i]["TenDVT"].ToString() + " (" + dtData.Rows[i]["TenKhachHang"].ToString() + ") + ";
                }
            }
            return dtNew;
        }

        /// <summary>
        /// Cuts each name at its first '['. The table is changed in place and returned, so "Pipe 20
        /// [note]" becomes "Pipe 20 " with the trailing space kept.
        /// </summary>
        public static DataTable GetLoaiBoChuThichTenHangHoa(DataTable data)
        {
            string TenHangHoa = string.Empty;
            foreach (DataRow dr in data.Rows)
            {
                TenHangHoa = dr["TenHangHoa"].ToString();
                if (TenHangHoa.Contains("["))
                    dr["TenHangHoa"] = TenHangHoa.Split('[')[0];
            }
            return data;
        }
            #endregion

        #region Get Tổng Tiền Hóa Đơn
            public static double GetTongTienToaHang(string maKhachHang, int nam)
            {
                try
                {
                    DataTable dt = Cls_XuatHangChiTiet.GetData_TongTien(maKhachHang, nam);
                    // No row for the customer and year gives 0; otherwise the first row's
                    // ThanhTien is read, and a DBNull there throws InvalidCastException.
                    if (dt.Rows.Count == 0) return 0;
                    return Convert.ToDouble(dt.Rows[0][fn_ThanhTien]);

                }
                catch (Exception ex) { throw ex; }
            }
        #endregion
    }
}
