using System;
using System.Linq;
using System.Data;
using Library.Business;
using System.Windows;
using RenviRex;


namespace Library.Controller
{
    public class Controller_LoaiHang : Cls_LoaiHang
    {
        public const string str_NameTable_Description = "Loại sản phẩm";
        public const string str_Key_Description = "Mã loại sản phẩm";

        /// <summary>
        /// STT is the category's sort order, read from the STT column.
        /// </summary>
        private static void setLoaiHang(ref Cls_LoaiHang LoaiHang, DataRow dr)
        {
            LoaiHang.STT = Convert.ToInt32(dr["STT"]);
            LoaiHang.LoaiHang = Convert.ToInt32(dr["LoaiHang"]);
            LoaiHang.MoTaLoaiHang = dr["MoTaLoaiHang"].ToString();
        }
        public static bool doSAVE(DataTable dtData)
        {
            try
            {
                if (dtData.GetChanges() == null) return false;
                foreach (DataRow dr in dtData.GetChanges().Rows)
                {
                    Cls_LoaiHang LoaiHang = new Cls_LoaiHang();
                    switch (dr.RowState)
                    {
                        case (DataRowState.Modified):
                            setLoaiHang(ref LoaiHang, dr);
                            // The update key is the original LoaiHang value, so changing a
                            // category code in the grid updates the old row to the new code.
                            LoaiHang.LoaiHang_find = Convert.ToInt32(dr["LoaiHang", DataRowVersion.Original]);
                            LoaiHang.doUpdate();
                            break;
                        case (DataRowState.Added):
                            setLoaiHang(ref LoaiHang, dr);
                            LoaiHang.doInsert();
                            break;
                        case (DataRowState.Deleted):
                            LoaiHang.LoaiHang_find = Convert.ToInt32(dr["LoaiHang", DataRowVersion.Original]);
                            LoaiHang.doDelete();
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

        /// <summary>
        /// Throws on the first changed key that occurs more than once in the whole table, not just
        /// among the changes. Deleted rows are skipped.
        /// </summary>
        public static void doCHECK(DataTable dtData)
        {
            if (dtData.GetChanges() == null) return;
            DataRowCollection drc = dtData.GetChanges().Rows;
            foreach (DataRow dr in drc)
            {
                if (dr.RowState == DataRowState.Deleted)
                    continue;
                string strKey = dr["LoaiHang"].ToString();
                // The key is placed into the filter inside quotes, so a key containing a quote
                // breaks the expression.
                DataRow[] drF = dtData.Select("LoaiHang='" + strKey + "'");
                if (drF.Length > 1)
                {
                    throw new Exception(Controller_Common.ThongBaoNhapBiTrung(str_Key_Description, strKey));
                }
            }
        }

        public static string getTieuDeLoaiHang(string loaiHang)
        {
            return "Danh mục sản phẩm thép: " + loaiHang;
        }
    }
}
