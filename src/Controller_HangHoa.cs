/*
 * Saves edits from a product (HangHoa) grid table through Cls_HangHoa row by row, checks the table
 * for repeated MaHangHoa values, and returns a product's MaDVT. Deleting a product also clears its
 * Cls_DonGiaKhachHang entries first, and an edited product runs doUpdateList after its own update.
 * doCHECK reads the same GetChanges set as doSAVE, so calling it first rejects a repeated code
 * before anything is written.
 */
using System;
using System.Data;
using Library.Business;

namespace Library.Controller
{
	public class Controller_HangHoa : Cls_HangHoa
	{		
		public const string str_NameTable_Description = "Danh mục sản phẩm";		
		public const string str_Key_Description = "Mã sản phẩm";		


		#region ---------- SetData --------
 
		private static void setHangHoa(ref Cls_HangHoa HangHoa , DataRow dr)
		{
            HangHoa.ViTriRec = Convert.ToInt32(dr["ViTriRec"]);
			HangHoa.MaHangHoa = dr["MaHangHoa"].ToString();
			HangHoa.TenHangHoa = dr["TenHangHoa"].ToString();
			HangHoa.MaDVT = dr["MaDVT"].ToString();
			HangHoa.LoaiHang = Convert.ToInt32(dr["LoaiHang"]);
			HangHoa.MoTaHangHoa = dr["MoTaHangHoa"].ToString();
            HangHoa.QuyDoiRaKg = Convert.ToDouble(dr["QuyDoiRaKg"]);
		}
 
		#endregion


		#region " ----------  Hàm cập nhật dữ liệu người dùng nhập vào -----"

		public static bool doSAVE(DataTable dtData)
		{
			try
			{
                // No pending changes gives false and writes nothing; unchanged rows are not in the
                // copied change set, and each copied row is handled by its RowState.
                if (dtData.GetChanges() == null)
                    return false;
                foreach (DataRow dr in dtData.GetChanges().Rows)
                {
                    Cls_HangHoa ccHangHoa = new Cls_HangHoa();
                    switch (dr.RowState)
                    {
                        case DataRowState.Modified:
                            {
                                setHangHoa(ref ccHangHoa, dr);
                                // The lookup key comes from the original value of the row, so an
                                // edited code renames the stored product.
                                ccHangHoa.MaHangHoa_find = dr["MaHangHoa", DataRowVersion.Original].ToString();
                                ccHangHoa.doUpdate();
                                // Runs only after the product's own update returned, using the
                                // same filled object.
                                ccHangHoa.doUpdateList();
                                break;
                            }
                        case DataRowState.Added:
                            {
                                setHangHoa(ref ccHangHoa, dr);
                                ccHangHoa.doInsert();
                                break;
                            }
                        case DataRowState.Deleted:
                            {
                                ccHangHoa.MaHangHoa_find = dr["MaHangHoa", DataRowVersion.Original].ToString();
                                // Entries keyed by the original product code are removed before
                                // the product itself; if this call throws, doDelete is not reached
                                // for that row.
                                Cls_DonGiaKhachHang.Delete_MaHangHoa(ccHangHoa.MaHangHoa_find);
                                ccHangHoa.doDelete();
                                break;
                            }
                    }
                }
				return true;
			}
			catch
			{
				// Any failure stops the loop at that row and is replaced by this one message; rows
				// written before it are not undone in this method.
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
                    String MaHangHoa = dr["MaHangHoa"].ToString();
                    // The search covers the whole table, not just the changes, so a new code that
                    // matches an unchanged row is also caught. The code is put inside quotes in
                    // the filter text, with its own quotes doubled.
                    DataRow[] rowsFind = dtData.Select("MaHangHoa='" + MaHangHoa.Replace("'", "''") + "'");
                    // One hit is the row itself; more than one means a repeat among current rows,
                    // since Select leaves deleted rows out.
                    if (rowsFind.Length > 1)
                    {
                        throw new Exception(Controller_Common.ThongBaoNhapBiTrung(str_Key_Description, MaHangHoa));
                    }
                }
			}
		}

		#endregion

        #region ---- Lay don vi tinh tu mã sp

        public static String GetDVT_MaHangHoa(String maHang)
        {
            try
            {
                // Rows[0] throws when no product has the code, and that error is passed on to the
                // caller rather than turned into a default value.
                DataTable dtHang = Cls_HangHoa.getDataTable_My(maHang);
                return dtHang.Rows[0]["MaDVT"].ToString();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        #endregion
    }
}
