/*
 * Saves the edited rows of a unit-conversion grid table through Cls_DVTHoanDoi, choosing insert,
 * update or delete from each changed row's state. doCHECK checks the changed rows for Id values
 * that appear more than once in the whole table. Both methods see only rows returned by
 * GetChanges, so unchanged rows are neither written nor checked for themselves.
 */
using System;
using System.Data;
using Library.Business;

namespace Library.Controller
{
    public class Controller_DVTHoanDoi : Cls_DVTHoanDoi
    {
        public const string str_NameTable_Description = "Đơn vị tính hoán đổi";
        public const string str_Key_Description = "Mã ĐVT hoán đổi";

        #region phương thức lưu

        /// <summary>
        /// HeSo must convert to an int; Convert.ToInt32 rounds a double value and throws on text
        /// that is not an integer.
        /// </summary>
        private static void setDVTHoanDoi(ref Cls_DVTHoanDoi DVTHoanDoi, DataRow dr)
        {
            DVTHoanDoi.MaDVT_GOC = dr["MaDVT_GOC"].ToString();
            DVTHoanDoi.MaDVT_HOANDOI = dr["MaDVT_HOANDOI"].ToString();
            DVTHoanDoi.HeSo = Convert.ToInt32(dr["HeSo"]);
        }

        public static bool doSAVE(DataTable dtData)
        {
            try
            {
                // GetChanges returns null when nothing changed, and false is returned then; each
                // call builds a new copy of the changed rows.
                if (dtData.GetChanges() == null) return false;
                foreach (DataRow dr in dtData.GetChanges().Rows)
                {
                    Cls_DVTHoanDoi DVTHoanDoi = new Cls_DVTHoanDoi();
                    switch (dr.RowState)
                    {
                        case DataRowState.Modified:
                            setDVTHoanDoi(ref DVTHoanDoi, dr);
                            // Id is the value written; the row to update is found by its original
                            // Id.
                            DVTHoanDoi.Id = Convert.ToInt32(dr["Id"]);
                            // The original Id is still readable on a modified row even after the
                            // Id cell is edited.
                            DVTHoanDoi.Id_find = Convert.ToInt32(dr["Id", DataRowVersion.Original]);
                            DVTHoanDoi.doUpdate();
                            break;

                        case DataRowState.Added:
                            setDVTHoanDoi(ref DVTHoanDoi, dr);
                            DVTHoanDoi.doInsert();
                            break;

                        case DataRowState.Deleted:
                            // On a deleted row only the Original version can be read; reading the
                            // current Id would throw.
                            DVTHoanDoi.Id_find = Convert.ToInt32(dr["Id", DataRowVersion.Original]);
                            DVTHoanDoi.doDelete();
                            break;
                    }
                }
                return true;
            }
            catch
            {
                // Any failure is replaced by this fixed message, and rows handled before the
                // failure are not undone by this method.
                throw new Exception("Quá trình lưu dữ liệu bị lỗi, xin vui lòng kiểm tra lại. \r -> Click nút [nạp lại dữ liệu] để nhập lại !");
            }
        }

        /// <summary>
        /// Rejects edits that leave the same Id on more than one row; deleted changes are
        /// skipped.
        /// </summary>
        public static void doCHECK(DataTable dtData)
        {
            if (dtData.GetChanges() == null) return;
            DataRowCollection drc = dtData.GetChanges().Rows;
            foreach (DataRow dr in drc)
            {
                if (dr.RowState == DataRowState.Deleted) continue;
                string stt = dr["Id"].ToString();
                // Select runs over the whole table, including unchanged rows, and the result
                // includes the row itself, so a length above 1 means a second row shares the Id.
                DataRow[] rs = dtData.Select("Id='" + stt + "'");
                if (rs.Length > 1)
                {
                    throw new Exception(Controller_Common.ThongBaoNhapBiTrung(str_Key_Description, stt));
                }
            }
        }
        #endregion
    }
}
