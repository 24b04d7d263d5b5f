/*
 * Saves yearly opening-stock rows from a grid table by row state and returns the opening stock for
 * a year. Before returning, it inserts a zero row for each goods item that has none for that year.
 * Every row written here has Hidden set to false.
 */
using System;
using System.Data;
using Library.Business;

namespace Library.Controller
{
    public class Controller_HangHoa_DauKy : Cls_HangHoa_DauKy
    {
        public const string str_NameTable_Description = "Số dư đầu kỳ";
        /// <summary>
        /// This text is also the column name that doSAVE and doCHECK read the key from, so changing
        /// the description changes the column that is read.
        /// </summary>
        public const string str_Key_Description = "ID";

        #region phương thức lưu

        private static void setHangHoa_DauKy(ref Cls_HangHoa_DauKy HangHoa_DauKy, DataRow dr)
        {
            HangHoa_DauKy.MaHangHoa = dr["MaHangHoa"].ToString();
            HangHoa_DauKy.Nam = Convert.ToInt32(dr["Nam"]);
            HangHoa_DauKy.TonDauKy = Convert.ToDouble(dr["TonDauKy"]);
            // Every save makes the row visible again, whatever Hidden held before.
            HangHoa_DauKy.Hidden = false;
        }

        public static bool doSAVE(DataTable dtData)
        {
            try
            {
                if (dtData.GetChanges() == null) return false;
                foreach (DataRow dr in dtData.GetChanges().Rows)
                {
                    Cls_HangHoa_DauKy HangHoa_DauKy = new Cls_HangHoa_DauKy();
                    switch (dr.RowState)
                    {
                        case DataRowState.Modified:
                            setHangHoa_DauKy(ref HangHoa_DauKy, dr);
                            HangHoa_DauKy.ID = Convert.ToInt32(dr[str_Key_Description]);
                            // The edited ID is written, and the original ID locates the stored
                            // row.
                            HangHoa_DauKy.ID_find = Convert.ToInt32(dr[str_Key_Description, DataRowVersion.Original]);
                            HangHoa_DauKy.doUpdate();
                            break;

                        case DataRowState.Added:
                            setHangHoa_DauKy(ref HangHoa_DauKy, dr);
                            HangHoa_DauKy.doInsert();
                            break;

                        case DataRowState.Deleted:
                            // A deleted row exposes only its Original values.
                            HangHoa_DauKy.ID_find = Convert.ToInt32(dr[str_Key_Description, DataRowVersion.Original]);
                            HangHoa_DauKy.doDelete();
                            break;
                    }
                }
                return true;
            }
            catch
            {
                // Rows handled before a failure stay as they were written, and the real cause is
                // replaced by this message.
                throw new Exception("Quá trình lưu dữ liệu bị lỗi, xin vui lòng kiểm tra lại. \r -> Click nút [nạp lại dữ liệu] để nhập lại !");
            }
        }

        public static void doCHECK(DataTable dtData)
        {
            if (dtData.GetChanges() == null) return;
            DataRowCollection drc = dtData.GetChanges().Rows;
            foreach (DataRow dr in drc)
            {
                if (dr.RowState == DataRowState.Deleted) break;
                string stt = dr[str_Key_Description].ToString();
            }
        }
        #endregion

        #region Phương thức sử dụng

        public static DataTable GetData_HangHoaDauKy(int nam)
        {
            DataTable dt = Cls_HangHoa_DauKy.GetData_Has_TenHangHoa_And_TenDVT(nam);
            DataTable dtTmp = Cls_HangHoa.getDataTable_My();
            string mahang = string.Empty;
            foreach (DataRow dr in dtTmp.Rows)
            {
                mahang = dr["MaHangHoa"].ToString();
                Cls_HangHoa_DauKy hangdauky = new Cls_HangHoa_DauKy();
                // A zero row is inserted only when the item has no row for the year, so repeated
                // calls add nothing for items that are already present.
                int allrows = Cls_HangHoa_DauKy.Count_MaHang_And_Nam(mahang, nam);
                if (allrows == 0)
                {
                    hangdauky.MaHangHoa = mahang;
                    hangdauky.Nam = nam;
                    hangdauky.TonDauKy = 0;
                    hangdauky.Hidden = false;
                    hangdauky.doInsert();
                }
            }
            // The query is run again so the returned table includes the zero rows inserted above.
            dt = Cls_HangHoa_DauKy.GetData_Has_TenHangHoa_And_TenDVT(nam);
            return dt;
        }
        #endregion
    }
}
