/*
 * Saves the changed rows of a unit (DVT) grid table one at a time through Cls_DVT. It also checks
 * that no two current rows share a MaDVT, and looks up a unit's TenDVT by its code. doCHECK and
 * doSAVE read the same GetChanges set, so running doCHECK first stops a repeated code before any
 * row is written.
 */
using System;
using System.Data;
using Library.Business;

namespace Library.Controller
{
	public class Controller_DVT : Cls_DVT
	{		
		public const string str_NameTable_Description = "ĐVT";		
		public const string str_Key_Description = "Mã ĐVT";		


		#region ---------- SetData --------
 
		/// <summary>
		/// Copies the two editable columns from the grid row; a DBNull cell becomes an empty string
		/// through ToString.
		/// </summary>
		private static void setDVT(ref Cls_DVT DVT , DataRow dr)
		{
			DVT.MaDVT = dr["MaDVT"].ToString();
			DVT.TenDVT = dr["TenDVT"].ToString();
		}
 
		#endregion


#region " ----------  Hàm cập nhật dữ liệu người dùng nhập vào -----"
		
		public static bool doSAVE(DataTable dtData)
		{			
			try
			{
                // GetChanges returns null when nothing was added, modified or deleted, so false
                // means nothing was written; otherwise it returns a copy in which each row keeps
                // its RowState.
                if (dtData.GetChanges() == null)
                    return false;
                foreach (DataRow dr in dtData.GetChanges().Rows)
                {
                    Cls_DVT ccDVT = new Cls_DVT();
                    switch (dr.RowState)
                    {
                        case DataRowState.Modified:
                            {
                                setDVT(ref ccDVT, dr);
                                // For an edited row the lookup key is the original code, so an
                                // edited code renames the stored row.
                                ccDVT.MaDVT_find = dr["MaDVT", DataRowVersion.Original].ToString();
                                ccDVT.doUpdate();
                                break;
                            }
                        case DataRowState.Added:
                            {
                                setDVT(ref ccDVT, dr);
                                ccDVT.doInsert();
                                break;
                            }
                        // A deleted row has no current version, so only its original MaDVT can be
                        // read.
                        case DataRowState.Deleted:
                            {
                                ccDVT.MaDVT_find = dr["MaDVT", DataRowVersion.Original].ToString();
                                ccDVT.doDelete();
                                break;
                            }
                    }
                }
				return true;
			}
			catch
			{
				// Any failure, including one from a row part way through the loop, is replaced by
				// this one message, and the row states in dtData are not accepted here.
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
                String MaDVT = dr["MaDVT"].ToString();
                // The whole table is searched, so a count above one means another row has the same
                // unit code. A quote in the code is doubled inside the filter's quotes.
                DataRow[] rowsFind = dtData.Select("MaDVT='" + MaDVT.Replace("'", "''") + "'");
                // Select leaves deleted rows out, so a code held only by a deleted row can be
                // reused; the changed row always matches itself, so exactly one hit is normal.
                if (rowsFind.Length > 1)
                {
                    throw new Exception(Controller_Common.ThongBaoNhapBiTrung(str_Key_Description, MaDVT));
                }
            }
        }
    }

#endregion

        #region ---- Get Ten DVT
    public static String GetTenDVT(String maDVT)
    {
        try
        {

            // Any failure, such as no row for the code so that Rows[0] throws, yields an empty
            // string instead of an exception.
            DataTable dtDVT = Cls_DVT.getDataTable_My(maDVT);
            return dtDVT.Rows[0]["TenDVT"].ToString();
        }
        catch
        {
            return ""; 
        }
    }
        #endregion
    }
}
