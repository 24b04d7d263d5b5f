/*
 * Makes sure every customer has an opening-balance row for a given year, and saves grid edits of
 * those rows through the inherited business class. GetData_KhachHangDauKy inserts a zero balance
 * for each customer with no row for the year, then reloads the table so the new rows appear in the
 * result. doSAVE walks the table's pending changes and turns each added, modified or deleted row
 * into an insert, update or delete. setKhachHang_DauKy copies the row's column values into a fresh
 * business object before each save.
 */
using System;
using System.Data;
using Library.Business;
using System.Windows;
using RenviRex;

namespace Library.Controller
{
    public class Controller_KhachHang_DauKy : Cls_KhachHang_DauKy
    {
        public const string str_NameTable_Description = "Số dư đầu kỳ khách hàng";
        public const string str_Key_Description = "ID";

        public static DataTable GetData_KhachHangDauKy(int nam)
        {
            DataTable dt = GetData_Has_TenKhachHang_And_MoTaKKH(nam);
            DataTable dtKH = Cls_KhachHang.getDataTable_My();
            string MaKhachHang;
            foreach (DataRow dr in dtKH.Rows)
            {
                MaKhachHang = dr["MaKhachHang"].ToString();
                Cls_KhachHang_DauKy KHDK = new Cls_KhachHang_DauKy();
                // Only a count of zero triggers an insert, so customers that already have rows for
                // the year are left as they are and repeated calls add nothing.
                int allrows = Count_MaKhachHang_And_Nam(MaKhachHang, nam);
                if (allrows == 0)
                {
                    KHDK.MaKhachHang = MaKhachHang;
                    KHDK.Nam = nam;
                    KHDK.SoDuDauKy = 0;
                    KHDK.Hidden = false;
                    KHDK.doInsert();
                }
            }
            // Reloading after the inserts is what puts the newly created rows into the returned
            // table.
            dt = GetData_Has_TenKhachHang_And_MoTaKKH(nam);
            return dt;
        }

        private static void setKhachHang_DauKy(ref Cls_KhachHang_DauKy KhachHang_DauKy, DataRow dr)
        {
            KhachHang_DauKy.ID = Convert.ToInt32(dr[str_Key_Description]);
            KhachHang_DauKy.MaKhachHang = dr["MaKhachHang"].ToString();
            KhachHang_DauKy.Nam = Convert.ToInt32(dr["Nam"]);
            // Convert.ToInt32 throws InvalidCastException on a DBNull cell, so each of these
            // columns must hold a value.
            KhachHang_DauKy.SoDuDauKy = Convert.ToInt32(dr["SoDuDauKy"]);
        }
        public static bool doSAVE(DataTable dtData)
        {
            try
            {
                // GetChanges returns null when nothing was added, changed or deleted, and that
                // case returns false without writing anything.
                if (dtData.GetChanges() == null) return false;
                foreach (DataRow dr in dtData.GetChanges().Rows)
                {
                    Cls_KhachHang_DauKy KhachHang_DauKy = new Cls_KhachHang_DauKy();
                    switch (dr.RowState)
                    {
                        case (DataRowState.Modified):
                            setKhachHang_DauKy(ref KhachHang_DauKy, dr);
                            // The find key comes from the original version, so editing the ID cell
                            // updates the row stored under the old ID.
                            KhachHang_DauKy.ID_find = Convert.ToInt32(dr[str_Key_Description, DataRowVersion.Original]);
                            KhachHang_DauKy.doUpdate();
                            break;
                        case (DataRowState.Added):
                            setKhachHang_DauKy(ref KhachHang_DauKy, dr);
                            KhachHang_DauKy.doInsert();
                            break;
                        case (DataRowState.Deleted):
                            // A deleted row's current values cannot be read, so only its original
                            // ID is used.
                            KhachHang_DauKy.ID_find = Convert.ToInt32(dr[str_Key_Description, DataRowVersion.Original]);
                            KhachHang_DauKy.doDelete();
                            break;
                    }
                }
                return true;
            }
            catch
            {
                // A failure on any row is replaced by this one message, and rows handled before it
                // have already been passed on.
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
