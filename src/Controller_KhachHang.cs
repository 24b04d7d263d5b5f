/*
 * Saves a customer grid's pending edits to the customer store and checks it beforehand. doCHECK
 * looks only at added rows and throws if a new customer code already exists; doSAVE does no such
 * check itself. doSAVE walks the same GetChanges() rows and updates, inserts or deletes each one
 * through a fresh Cls_KhachHang. setKhachHang copies the row's columns into that object. IsBanLe
 * answers a single lookup for one customer code.
 */
using System;
using System.Data;
using Library;
using Library.Business;

namespace Library.Controller
{
    public class Controller_KhachHang : Cls_KhachHang
    {
        public const string str_NameTable_Description = "Danh mục Khách hàng";
        public const string str_Key_Description = "Mã khách hàng";
        /// <summary>
        /// True only when the first returned row has LoaiKhachHang 1; no rows, a null value or a
        /// failed conversion all land in the catch and give false.
        /// </summary>
        public static bool IsBanLe(string maKhachHang)
        {
            try
            {
                int loaiKH = Convert.ToInt16(Cls_KhachHang.getDataTable_My(maKhachHang).Rows[0]["LoaiKhachHang"]);
                // 1 : khách hàng bán lẻ
                if (loaiKH == 1)
                    return true;
                else
                    return false;
            }
            catch { return false; }
        }
        private static void setKhachHang(ref Cls_KhachHang khachHang, DataRow dr)
        {
            khachHang.MaKhachHang = dr["MaKhachHang"].ToString();
            khachHang.TenKhachHang = dr["TenKhachHang"].ToString();
            khachHang.DiaChi = dr["DiaChi"].ToString();
            khachHang.DienThoai = dr["DienThoai"].ToString();
            khachHang.LoaiKhachHang = Convert.ToInt16(dr["LoaiKhachHang"]);
            khachHang.NoDauKy = Convert.ToDouble(dr["NoDauKy"]);
        }
        public static bool doSAVE(DataTable dtData)
        {

            try
            {
                if (dtData.GetChanges() != null)
                {
                    foreach (DataRow dr in dtData.GetChanges().Rows)
                    {

                        Cls_KhachHang khachHang = new Cls_KhachHang();

                        switch (dr.RowState)
                        {
                            case DataRowState.Modified:
                                setKhachHang(ref khachHang, dr);
                                // Column 0's original value is the lookup key, so a record still
                                // matches after its code was edited in the grid.
                                khachHang.MaKhachHang_find = dr[0, DataRowVersion.Original].ToString();
                                khachHang.doUpdate();
                                khachHang.Hidden = Convert.ToBoolean(dr["Hidden"]);
                                khachHang.doUpdateHidden();
                                // Copies the possibly renamed customer name onto existing export
                                // records for this code.
                                Cls_XuatHang.Update_TenKhachHang(khachHang.MaKhachHang, khachHang.TenKhachHang);

                                break;
                            case DataRowState.Added:
                                setKhachHang(ref khachHang, dr);
                                khachHang.doInsert();
                                break;
                            case DataRowState.Deleted:
                                // A deleted row's current values cannot be read, so only the
                                // original key is used.
                                khachHang.MaKhachHang_find = dr[0, DataRowVersion.Original].ToString();
                                khachHang.doDelete();
                                break;
                        }
                    }
                }
                else
                    return false;
                return true;
            }
            catch (Exception)
            {
                // Any failure is replaced by this fixed message; rows written before it are not
                // undone here.
                throw new Exception("Quá trình lưu dữ liệu bị lỗi, xin vui lòng kiểm tra lại. \r -> Click nút [nạp lại dữ liệu] để nhập lại !");
            }
        }

        public static void doCHECK(DataTable dtData)
        {
            if (dtData.GetChanges() != null)
            {
                DataRowCollection rowCollect = dtData.GetChanges().Rows;
                foreach (DataRow dr in rowCollect)
                {
                    // Skipped before reading MaKhachHang, since reading a deleted row's current
                    // value would throw.
                    if (dr.RowState == DataRowState.Deleted)
                        continue;

                    string key = dr["MaKhachHang"].ToString();

                    if (dr.RowState == DataRowState.Added)
                    {
                        // Only new rows are checked; an edited row whose code now clashes passes.
                        if (Cls_KhachHang.Exits_Key(key))
                        {
                            throw new Exception(Controller_Common.ThongBaoNhapBiTrung(str_Key_Description, key));
                        }
                    }
                }
            }
        }
    }
}
