/*
 * Saves and validates customer-type rows edited in a DataTable. doCHECK rejects duplicate keys
 * among the pending changes, and doSAVE turns each pending change into an insert, update or delete
 * on the inherited record type.
 */
using System;
using Library.Business;
using System.Data;
using Library.ConnectDB;
namespace Library.Controller
{
    public class Controller_LoaiKhachHang : Cls_LoaiKhachHang
    {
        public const string str_NameTable_Description = "LoaiKhachHang";
        public const string str_Key_Description = "LoaiKhachHang";

        private static void setLoaiKhachHang(ref Cls_LoaiKhachHang LoaiKhachHang, DataRow dr)
        {
                LoaiKhachHang.STT = Convert.ToInt32(dr["STT"]);
                    LoaiKhachHang.LoaiKhachHang = Convert.ToInt32(dr["LoaiKhachHang"]);
                    LoaiKhachHang.MoTaLoaiKhachHang = dr["MoTaLoaiKhachHang"].ToString();
        }
        public static bool doSAVE(DataTable dtData)
        {
            try
            {
                // GetChanges returns null when nothing was edited, so false means no work was done
                // rather than a failure.
                if (dtData.GetChanges() == null) return false;
                foreach (DataRow dr in dtData.GetChanges().Rows)
                {
                    Cls_LoaiKhachHang LoaiKhachHang = new Cls_LoaiKhachHang();
                    switch (dr.RowState)
                    {
                        case DataRowState.Modified:
                            setLoaiKhachHang(ref LoaiKhachHang, dr);
                            // The lookup key comes from the original version, so a row whose key
                            // was edited from 3 to 5 updates the record stored under 3.
                            LoaiKhachHang.LoaiKhachHang_find = Convert.ToInt32(dr["LoaiKhachHang", DataRowVersion.Original]);
                            LoaiKhachHang.doUpdate();
                            break;
                        case DataRowState.Added:
                            setLoaiKhachHang(ref LoaiKhachHang, dr);
                            LoaiKhachHang.doInsert();
                            break;
                        case DataRowState.Deleted:
                            // Only the original version is read here, because current values of a
                            // deleted row cannot be accessed.
                            LoaiKhachHang.LoaiKhachHang_find = Convert.ToInt32(dr["LoaiKhachHang", DataRowVersion.Original]);
                            LoaiKhachHang.doDelete();
                            break;
                    }

                }
                return true;
            }
            catch
            {
                // Any failure, including one from a single row partway through the loop, surfaces
                // as this one generic message and drops the original exception.
                throw new Exception("Quá trình lưu dữ liệu bị lỗi, xin vui lòng kiểm tra lại. \r -> Click nút [nạp lại dữ liệu] để nhập lại !");
            }
        }
        public static void doCHECK(DataTable dtData)
        {
            if (dtData.GetChanges() == null) return;

            DataRowCollection rowTable = dtData.GetChanges().Rows;

            foreach (DataRow dr in rowTable)
            {
                // Deleted rows are skipped since their current key cannot be read.
                if (dr.RowState != DataRowState.Deleted)
                {
                    string LoaiKhachHang = dr["LoaiKhachHang"].ToString();
                    // Select searches the whole table, with deleted rows excluded by default, so
                    // the edited row always matches itself. Keys 1 and 2 plus a new row with 2
                    // give two matches, and the check throws.
                    DataRow[] dtRow = dtData.Select("LoaiKhachHang='" + LoaiKhachHang + "'");
                    if (dtRow.Length > 1)
                    {
                        throw new Exception(Controller_Common.ThongBaoNhapBiTrung("LoaiKhachHang", LoaiKhachHang));
                    }
                }
            }
        }

    }
}
