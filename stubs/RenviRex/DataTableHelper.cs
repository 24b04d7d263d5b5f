// Stand-in for DataTableHelper of RenviRex, the maker's helper library, which can't be had here:
// only the member that the controllers call, written from its caller.
using System.Data;

namespace RenviRex
{
    public class DataTableHelper
    {
        /// <summary>
        /// Adds an STT column numbering the rows 1, 2, 3... afresh for each run of equal
        /// groupColumn values.
        /// </summary>
        public static void AddSTT_HasGroup(ref DataTable dt, string groupColumn)
        {
            dt.Columns.Add("STT", typeof(int));
            int stt = 0;
            object nhomTruoc = null;
            foreach (DataRow dr in dt.Rows)
            {
                if (!dr[groupColumn].Equals(nhomTruoc))
                    stt = 0;
                nhomTruoc = dr[groupColumn];
                dr["STT"] = ++stt;
            }
        }
    }
}
