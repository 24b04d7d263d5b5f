/*
 * Saves customer price rows from a grid table by row state, rejects repeated price ids, and keeps
 * one price row per goods item. GetDataFormDonGiaKhachHang seeds zero-price rows for all items
 * only when getDataTable_Hidden(false) returns nothing, then returns the joined view.
 * Refresh_DataFormDonGiaKhachHang adds rows only for items that have none. GetDonGia_MaHangHoa
 * picks the retail or wholesale price by customer type.
 */
using System;
using System.Data;
using Library.Business;

namespace Library.Controller
{
    public class Controller_DonGiaKhachHang : Cls_DonGiaKhachHang
    {
        public const string str_NameTable_Description = "Đơn Giá Khách Hàng";
        public const string str_Key_Description = "ID Đơn Giá Khách Hàng";

        #region phương thức lưu

        private static void setDonGiaKhachHang(ref Cls_DonGiaKhachHang DonGiaKhachHang, DataRow dr)
        {
            // The key is copied from the current row, so an update writes the edited key while the
            // _find field below locates the stored row by its original key.
            DonGiaKhachHang.ID_DonGiaKhachHang = Convert.ToInt32(dr["ID_DonGiaKhachHang"]);
            DonGiaKhachHang.MaHangHoa = dr["MaHangHoa"].ToString();
            // Both prices must convert to int; decimal prices are rounded by Convert.ToInt32.
            DonGiaKhachHang.DonGiaBanLe = Convert.ToInt32(dr["DonGiaBanLe"]);
            DonGiaKhachHang.DonGiaBanSi = Convert.ToInt32(dr["DonGiaBanSi"]);
        }

        public static bool doSAVE(DataTable dtData)
        {
            try
            {
                if (dtData.GetChanges() == null) return false;
                foreach (DataRow dr in dtData.GetChanges().Rows)
                {
                    Cls_DonGiaKhachHang DonGiaKhachHang = new Cls_DonGiaKhachHang();
                    switch (dr.RowState)
                    {
                        case DataRowState.Modified:
                            setDonGiaKhachHang(ref DonGiaKhachHang, dr);
                            DonGiaKhachHang.ID_DonGiaKhachHang_find = Convert.ToInt32(dr["ID_DonGiaKhachHang", DataRowVersion.Original]);
                            DonGiaKhachHang.doUpdate();
                            break;

                        case DataRowState.Added:
                            setDonGiaKhachHang(ref DonGiaKhachHang, dr);
                            DonGiaKhachHang.doInsert();
                            break;

                        case DataRowState.Deleted:
                            // Only the Original version is readable on a deleted row.
                            DonGiaKhachHang.ID_DonGiaKhachHang_find = Convert.ToInt32(dr["ID_DonGiaKhachHang", DataRowVersion.Original]);
                            DonGiaKhachHang.doDelete();
                            break;
                    }
                }
                return true;
            }
            catch
            {
                // Rows processed before a failure are not undone here, and the cause is replaced
                // by a fixed message.
                throw new Exception("Quá trình lưu dữ liệu bị lỗi, xin vui lòng kiểm tra lại. \r -> Click nút [nạp lại dữ liệu] để nhập lại !");
            }
        }

        public static void doCHECK(DataTable dtData)
        {
            if (dtData.GetChanges() == null) return;
            DataRowCollection drc = dtData.GetChanges().Rows;
            foreach (DataRow dr in drc)
            {
                // Deleted rows are skipped; the rows after them are still checked.
                if (dr.RowState == DataRowState.Deleted) continue;
                string stt = dr["ID_DonGiaKhachHang"].ToString();
                // The match includes the row itself, so more than one result means another row in
                // the whole table has the same id.
                DataRow[] rs = dtData.Select("ID_DonGiaKhachHang='" + stt + "'");
                if (rs.Length > 1)
                {
                    throw new Exception(Controller_Common.ThongBaoNhapBiTrung(str_Key_Description, stt));
                }
            }
        }

        #endregion phương thức lưu

        #region Phương thức sử dụng

        public static DataTable GetDataFormDonGiaKhachHang()
        {
            int allRows = 1;
            DataTable res = Cls_DonGiaKhachHang.getDataTable_Hidden(false);

            allRows = res.Rows.Count;

            // Seeding happens only when no row comes back at all; once any row exists, items added
            // later get price rows only through Refresh_DataFormDonGiaKhachHang.
            if (allRows == 0)
            {
                DataTable dt = Cls_HangHoa.GetView_HangHoa_Has_TenLoaiHangHoa();
                foreach (DataRow dr in dt.Rows)
                {
                    Cls_DonGiaKhachHang DonGiaKhachHang = new Cls_DonGiaKhachHang();
                    DonGiaKhachHang.MaHangHoa = dr["MaHangHoa"].ToString();
                    DonGiaKhachHang.DonGiaBanLe = 0;
                    DonGiaKhachHang.DonGiaBanSi = 0;
                    DonGiaKhachHang.doInsert();
                }
            }

            return Cls_DonGiaKhachHang.GetView_DonGiaKhachHang_Has_TenHangHoa_MoTaLoaiHang();
        }

        public static void Refresh_DataFormDonGiaKhachHang()
        {
            DataTable dt = Cls_HangHoa.GetView_HangHoa_Has_TenLoaiHangHoa();
            foreach (DataRow dr in dt.Rows)
            {
                // One query per goods item; an item that already has a row is skipped, so repeated
                // calls add no second row for it.
                int allRows = Cls_DonGiaKhachHang.getDataTable_With_MaHangHoa(dr["MaHangHoa"].ToString()).Rows.Count;
                if (allRows == 0)
                {
                    Cls_DonGiaKhachHang DonGiaKhachHang = new Cls_DonGiaKhachHang();
                    DonGiaKhachHang.MaHangHoa = dr["MaHangHoa"].ToString();
                    DonGiaKhachHang.DonGiaBanLe = 0;
                    DonGiaKhachHang.DonGiaBanSi = 0;
                    DonGiaKhachHang.doInsert();
                }
            }
        }

        public static int GetDonGia_MaHangHoa(string maHangHoa, string maLoaiKH)
        {
            try
            {
                DataTable dt = Cls_DonGiaKhachHang.getDataTable_With_MaHangHoa(maHangHoa);
                // An item with no price row is priced at 0.
                if (dt.Rows.Count == 0) return 0;
                // Only "1" selects the retail price; any other value, including null, selects the
                // wholesale price. If several rows exist for the item, the first one is used.
                if (maLoaiKH == "1")
                {
                    return Convert.ToInt32(dt.Rows[0]["DonGiaBanLe"]);
                }
                else
                {
                    return Convert.ToInt32(dt.Rows[0]["DonGiaBanSi"]);
                }
            }
            catch (Exception ex)
            { throw ex; }
        }

        #endregion
    }
}
