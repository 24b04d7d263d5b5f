/*
 * Saves grid edits of customer debt repayments through the inherited business class. doSAVE maps
 * each pending added, modified or deleted row to an insert, update or delete, and
 * setKhachHang_TraNo copies the payment date, customer, amount and note into a fresh object first.
 */
using System;
using System.Data;
using Library.Business;
using System.Windows;
using RenviRex;

namespace Library.Controller
{
    public class Controller_KhachHang_TraNo : Cls_KhachHang_TraNo
    {
        public const string str_NameTable_Description = "KhachHang_TraNo";
        public const string str_Key_Description = "ID";
        private static void setKhachHang_TraNo(ref Cls_KhachHang_TraNo KhachHang_TraNo, DataRow dr)
        {
            KhachHang_TraNo.NgayTra = Convert.ToDateTime(dr["NgayTra"]);
            KhachHang_TraNo.MaKhachHang = dr["MaKhachHang"].ToString();
            KhachHang_TraNo.SoTienTra = Convert.ToInt32(dr["SoTienTra"]);
            KhachHang_TraNo.GhiChu = dr["GhiChu"].ToString();
            // Every saved repayment is written as not hidden, whatever the grid row holds.
            KhachHang_TraNo.Hidden = false;
        }
        public static bool doSAVE(DataTable dtData)
	{
		try
		{
			// With no pending changes this returns false before any write.
			if (dtData.GetChanges() == null) return false;
			foreach (DataRow dr in dtData.GetChanges().Rows)
			{
				Cls_KhachHang_TraNo KhachHang_TraNo = new Cls_KhachHang_TraNo();
				switch (dr.RowState)
				{
					case (DataRowState.Modified):
						setKhachHang_TraNo(ref KhachHang_TraNo, dr);
						// The original ID is the find key, so an edited ID still targets the
						// stored row; added rows get no ID from the grid because
						// setKhachHang_TraNo does not copy it.
						KhachHang_TraNo.ID_find = Convert.ToInt32(dr[str_Key_Description, DataRowVersion.Original]);
						KhachHang_TraNo.doUpdate();
						break;
					case (DataRowState.Added):
						setKhachHang_TraNo(ref KhachHang_TraNo, dr);
						KhachHang_TraNo.doInsert();
						break;
					case (DataRowState.Deleted):
						// Deleted rows can only be read through their original version.
						KhachHang_TraNo.ID_find = Convert.ToInt32(dr[str_Key_Description, DataRowVersion.Original]);
						KhachHang_TraNo.doDelete();
						break;
				}
			}
			return true;
		}
		catch
		{
			// The original exception is dropped, and callers see only this message.
			throw new Exception("Quá trình lưu dữ liệu bị lỗi, xin vui lòng kiểm tra lại. \r -> Click nút [nạp lại dữ liệu] để nhập lại !");
		}
	}

        public static void doCHECK(DataTable dtData)
        {
            if (dtData.GetChanges() == null) return;
            DataRowCollection drc = dtData.GetChanges().Rows;
            foreach (DataRow dr in drc)
            {
                if (dr.RowState == DataRowState.Deleted)
                    break;
                string strKey = dr[str_Key_Description].ToString();
            }
        }
    }
}
