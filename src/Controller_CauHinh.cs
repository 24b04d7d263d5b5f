/*
 * Reads and updates rows of a configuration table through the inherited record type, addressing
 * each row by numeric ID. GetNamLamViec seeds ID 1 with the current year on first use and
 * otherwise parses its stored value. CapNhatGiaTri only updates rows that already exist.
 */
using System;
using Library.Business;
using Library.ConnectDB;
using System.Data;

namespace Library.Controller
{
    public class Controller_CauHinh : Cls_CauHinh
    {
        public static int GetNamLamViec()
        {
            try
            {
                // When ID 1 is missing, a row holding the current year is inserted, so later calls
                // read it back instead of recreating it.
                if (!Cls_CauHinh.Exits_Key(1))
                {
                    Cls_CauHinh cls_GetNamLamviec = new Cls_CauHinh();
                    cls_GetNamLamviec.ID = 1;
                    cls_GetNamLamviec.ThamSo = "Năm làm việc";
                    cls_GetNamLamviec.GiaTri =DateTime.Now.Year.ToString() ;
                    cls_GetNamLamviec.Hidden=false;
                    cls_GetNamLamviec.doInsert();
                    return DateTime.Now.Year;
                }
                // A non-numeric stored value makes Convert throw, and the catch then falls back to
                // the current year.
                return Convert.ToInt32(Cls_CauHinh.getDataTable_My(1).Rows[0]["GiaTri"]);
            }
            catch { return DateTime.Now.Year; }
        }
        public static bool CapNhatGiaTri(int iD, string giaTri)
        {
            // An unknown ID gives an empty table, so nothing is written and false is returned.
            DataTable dt = Cls_CauHinh.getDataTable_My(iD);
            if (dt.Rows.Count > 0)
            {
                Controller_CauHinh cls_CH = new Controller_CauHinh();
                cls_CH.ID_find = iD;
                cls_CH.ID = iD;
                // The existing parameter name is carried over unchanged, while Hidden is always
                // reset to false whatever it held before.
                cls_CH.ThamSo = dt.Rows[0]["ThamSo"].ToString();
                cls_CH.GiaTri = giaTri;
                cls_CH.Hidden = false;
                cls_CH.doUpdate();
                return true;
            }
            else return false;
        }
    }
}
