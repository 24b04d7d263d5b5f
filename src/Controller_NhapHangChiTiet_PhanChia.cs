/*
 * Saves the split weight rows (NhapHangChiTiet_PhanChia) of received goods and builds two views of
 * one product's pieces. GetData_PhanChiaNhapHang takes the rows from GetView_HangPhanChia_ConLai
 * and tags them VALUE_ConLai in a new TinhTrang column. It appends the rows that
 * GetView_HangPhanChia_DaBan_By_ID_NhapHang returns for the same receipts, tagged VALUE_DaXuat,
 * and sorts the result by SoThuTu. GetData_For_Report reduces that table to at most two lines per
 * receipt: the weights in each state joined into one text with their total, newest receipt first.
 */
using System;
using System.Data;
using Library.Business;

namespace Library.Controller
{
	public class Controller_NhapHangChiTiet_PhanChia : Cls_NhapHangChiTiet_PhanChia
	{
		public const string str_NameTable_Description = "NhapHangChiTiet_PhanChia";		
		public const string str_Key_Description = "ID";		

        /// <summary>
        /// These two values are the only TinhTrang values written here, and GetData_For_Report
        /// filters on them, so a change to either must hold for both methods.
        /// </summary>
        private static string VALUE_ConLai = "Còn lại";
        private static string VALUE_DaXuat = "Đã xuất";
        private static string fn_VALUE = "value";
        public static string fn_TinhTrang = "TinhTrang";


		#region ---------- SetData --------
 
		/// <summary>
		/// Every insert and update sets ID_XuatHang to -1, whatever the grid row holds; ID_NHPC is
		/// not copied and serves only as the lookup key for updates and deletes.
		/// </summary>
		private static void setNhapHangChiTiet_PhanChia(ref Cls_NhapHangChiTiet_PhanChia NhapHangChiTiet_PhanChia , DataRow dr)
		{
			NhapHangChiTiet_PhanChia.ID_NhapHangCT = Convert.ToInt32(dr["ID_NhapHangCT"]);
			NhapHangChiTiet_PhanChia.SoThuTu = Convert.ToInt16(dr["SoThuTu"]);
			NhapHangChiTiet_PhanChia.TrongLuong = Convert.ToDouble(dr["TrongLuong"]);
            NhapHangChiTiet_PhanChia.ID_XuatHang = -1;
		}
 
		#endregion


		#region " ----------  Hàm cập nhật dữ liệu người dùng nhập vào -----"
		
		public static bool doSAVE(DataTable dtData)
		{					
			try
			{
                // Returns false with no writes when there are no pending changes.
                if (dtData.GetChanges() == null)
                    return false;
				foreach(DataRow dr in dtData.GetChanges().Rows)
				{
					Cls_NhapHangChiTiet_PhanChia ccNhapHangChiTiet_PhanChia = new Cls_NhapHangChiTiet_PhanChia();
					switch(dr.RowState)
					{
						case DataRowState.Modified :
							{
								setNhapHangChiTiet_PhanChia(ref ccNhapHangChiTiet_PhanChia,dr);
                                ccNhapHangChiTiet_PhanChia.ID_NHPC_find = Convert.ToInt32(dr["ID_NHPC", DataRowVersion.Original]);
								ccNhapHangChiTiet_PhanChia.doUpdate();
								break;
							}
						case DataRowState.Added :
							{
								setNhapHangChiTiet_PhanChia(ref ccNhapHangChiTiet_PhanChia,dr);
								ccNhapHangChiTiet_PhanChia.doInsert();
								break;
							}
						case DataRowState.Deleted :
							{
                                // A deleted row can be read only through its original version.
                                ccNhapHangChiTiet_PhanChia.ID_NHPC_find = Convert.ToInt32(dr["ID_NHPC", DataRowVersion.Original]);
								ccNhapHangChiTiet_PhanChia.doDelete();
								break ;
							}
					}
				}
                // Reached only after every row was written; it marks all rows unchanged, so the
                // next GetChanges is null until the grid is edited again. If any row fails, this
                // is skipped and all rows keep their states.
                dtData.AcceptChanges();
                return true;
			}
			catch 
			{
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
        if( dtData.GetChanges() == null)
            return;
        DataRowCollection dtRows = dtData.GetChanges().Rows;
        foreach (DataRow dr in dtRows)
        {
            if (dr.RowState != DataRowState.Deleted)
            {
                String ID = dr["ID_NHPC"].ToString();
                // Only added rows are checked, and against stored data through Exits_Key rather
                // than within the table; a modified row's ID_NHPC is not checked.
                if (dr.RowState == DataRowState.Added)// thêm mới
                {
                // kiem tra trung ma lo hang
                    if (Cls_NhapHangChiTiet_PhanChia.Exits_Key(ID))
                        throw new Exception(Controller_Common.ThongBaoNhapBiTrung(str_Key_Description, ID));
                }
            }
        }
    }

#endregion

#region------- Xử lý View

        #region ---- Lay HangPhanChia ban:
        public static DataTable GetData_PhanChiaNhapHang(string maHangHoa)
        {                                     
           DataTable dt = Cls_NhapHangChiTiet_PhanChia.GetView_HangPhanChia_ConLai(maHangHoa);

           // Thêm cột tinh trạng:
           DataColumn dcTinhTrang = new DataColumn(fn_TinhTrang,typeof(String));

           // Adding a column that has a DefaultValue fills that value into the rows already in the
           // table, so every row from GetView_HangPhanChia_ConLai gets VALUE_ConLai.
           dcTinhTrang.DefaultValue = VALUE_ConLai;
           dt.Columns.Add(dcTinhTrang);

           // Lay danh sac phieu nhap => gọi là X
           
           DataView dv = dt.DefaultView;
           // Distinct ID_NhapHang values of the remaining rows; a receipt with no remaining row is
           // never looked up, so its rows in the other state are left out.
           DataTable dtX = dv.ToTable("dl",true,"ID_NhapHang");
           if(dtX.Rows.Count >0)
           {
                foreach (DataRow drX in dtX.Rows)
                {
                     // LAY HANG DA BAN TRONG PHIẾU X
                    DataTable dtY = Cls_NhapHangChiTiet_PhanChia.GetView_HangPhanChia_DaBan_By_ID_NhapHang(Convert.ToInt32(drX["ID_NhapHang"]));
                    foreach(DataRow rowIn in dtY.Rows)
                    {
                            // The new row has dt's columns, so each column set below must exist in
                            // the GetView_HangPhanChia_ConLai result or the assignment throws;
                            // columns not assigned keep their default or DBNull.
                            DataRow row = dt.NewRow();
                              // 1. NgayNhap,MaNhapHang,TrongLuong,NgayXuat,TenKhachHang,SoThuTu,TinhTrang,ID_NHPC,ID_XuatHang
                             row["MaNhapHang"] = rowIn["MaNhapHang"];
                            row["TrongLuong"] = rowIn["TrongLuong"];
                            row["TenKhachHang"] = rowIn["TenKhachHang"];
                            row[fn_TinhTrang] = VALUE_DaXuat;
                            row["NgayNhap"] = rowIn["NgayNhap"];
                            row["NgayXuat"] = rowIn["NgayXuat"];
                            row["SoThuTu"] = rowIn["SoThuTu"];
                            row["ID_NHPC"] = rowIn["ID_NHPC"];
                            row["ID_XuatHang"] = rowIn["ID_XuatHang"];
                            row["ID_NhapHang"] = rowIn["ID_NhapHang"];
                            dt.Rows.Add(row);                  
                    }
                }
            }
           // Sắp xếp lại theo số thứ tự:
        
            DataView oDV = dt.DefaultView;
            // The sort affects only the view; ToTable copies the rows in SoThuTu order into a new
            // table and leaves dt unsorted.
            oDV.Sort = "SoThuTu" ;
            return oDV.ToTable();
        }
        #endregion
        public static DataTable GetData_For_Report(string maHangHoa)
        {
            try
            {
                DataTable dt = GetData_PhanChiaNhapHang(maHangHoa);
                // DV is dt's DefaultView; the distinct copy taken from it has one row per
                // ID_NhapHang, NgayNhap and MaNhapHang combination, and each of those drives up to
                // two output rows.
                DataView DV = dt.DefaultView;

                // Tạo giá tri mới là hiển thị các phiếu nhập hàng có bao nhieu cây chề vào (còn lại) - (đã xuất )
                // 1. Group by phieu nhap
                DataTable dt_sourch = DV.ToTable(true, "ID_NhapHang", "NgayNhap", "MaNhapHang");

                // The filter keeps only rows with ID_NhapHang -111, so unless such rows exist
                // dtCreate gets dt's columns and no rows, before the value column is added.
                DV.RowFilter = "ID_NhapHang=-111";           
                DataTable dtCreate = DV.ToTable();
                dtCreate.Columns.Add(fn_VALUE,typeof(string));
              
                // 2. Duyen qua tung phiếu nhập để tạo giá trị cũng như ngày nhậm
                foreach (DataRow drX in dt_sourch.Rows)
                {
                    int idNhap = Convert.ToInt32(drX["ID_NhapHang"]);
                    DateTime ngaynhap = Convert.ToDateTime(drX["NgayNhap"]);
                    string maphieu = drX["MaNhapHang"].ToString();
                    
                    // 2.1 Lay so con lai                   
                    DataView dvConlai = dt.DefaultView;

                    // dvConlai, dvDaxuat and DV are all the same DefaultView of dt, so each
                    // RowFilter replaces the one before; ToTable must follow each filter directly.
                    dvConlai.RowFilter = "ID_NhapHang=" + idNhap + " AND MaNhapHang='" + maphieu + "' AND " + fn_TinhTrang + "='" + VALUE_ConLai + "'";
                    DataTable dtConLai = dvConlai.ToTable();
                    String value = string.Empty;
                    Double total = 0;
                    foreach(DataRow drConLai in dtConLai.Rows)
                    {
                        value += " - " + drConLai["TrongLuong"].ToString();
                        total +=Convert.ToDouble(drConLai["TrongLuong"]);
                    }
                    // An empty value means the receipt has no rows in this state, so no output row
                    // is added for it.
                    if (value != String.Empty)
                    {
                        DataRow dr_conlai = dtCreate.NewRow();
                        dr_conlai["NgayNhap"] = drX["NgayNhap"];
                        dr_conlai["MaNhapHang"] = drX["MaNhapHang"];
                        dr_conlai[fn_TinhTrang] = VALUE_ConLai;
                        // Weights 12.5 and 10 build " - 12.5 - 10". Substring(3) removes the first
                        // " - ", and the total prints as "22.5".
                        dr_conlai[fn_VALUE] = value.Substring(3) + " => TỔNG: " + total.ToString("#,#.#");
                        dtCreate.Rows.Add(dr_conlai);
                    }
                    

                    // 2.2 Lay so đã bán
                    DataView dvDaxuat = dt.DefaultView;

                    dvDaxuat.RowFilter = "ID_NhapHang=" + idNhap + " AND MaNhapHang='" + maphieu + "' AND " + fn_TinhTrang + "='" + VALUE_DaXuat + "'";
                    DataTable dtDaXuat = dvDaxuat.ToTable();
                    value = string.Empty;
                    total = 0;
                    foreach (DataRow drDaXuat in dtDaXuat.Rows)
                    {
                        // A row with TrongLuong 8 adds " - 8 ( " followed by its TenKhachHang and
                        // ")", after which the same Substring(3) trim and total format apply.
                        value += " - " + drDaXuat["TrongLuong"].ToString() + " ( " + drDaXuat["TenKhachHang"].ToString() +")";
                        total += Convert.ToDouble(drDaXuat["TrongLuong"]);                       
                    }                         
                    if (value != String.Empty)
                    {
                        DataRow dr_daxuat = dtCreate.NewRow();
                        dr_daxuat["NgayNhap"] = drX["NgayNhap"];
                        dr_daxuat["MaNhapHang"] = drX["MaNhapHang"];
                        dr_daxuat[fn_TinhTrang] = VALUE_DaXuat;
                        dr_daxuat[fn_VALUE] = value.Substring(3) + " => TỔNG: " + total.ToString("#,#.#");
                        dtCreate.Rows.Add(dr_daxuat);
                    }

                }

                // 3. Sắp xếp lại
                DataView oDV = dtCreate.DefaultView;
                // Only NgayNhap orders the rows, so the order of the two lines of one receipt is
                // not fixed by this sort.
                oDV.Sort = "NgayNhap desc";

                return oDV.ToTable();
            }
            catch(Exception ex)
            {
                throw ex;
            }
        }
        #endregion
    }
}
