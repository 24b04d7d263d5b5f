using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Reflection;

namespace Library.Business
{
    /// <summary>
    /// Phần chung của các lớp Cls_X: mỗi thuộc tính public là một cột của bảng X, thuộc tính
    /// [khóa]_find là điều kiện WHERE của doUpdate và doDelete.
    /// </summary>
    public class Cls_BangDuLieu
    {
        private readonly string tenBang;
        private readonly string khoa;
        private readonly bool khoaTuTang;

        protected Cls_BangDuLieu(string tenBang, string khoa, bool khoaTuTang)
        {
            this.tenBang = tenBang;
            this.khoa = khoa;
            this.khoaTuTang = khoaTuTang;
        }

        #region ---------- Thêm, sửa, xóa --------

        /// <summary>
        /// Ghi mọi cột trừ khóa tự tăng, để cơ sở dữ liệu tự đánh số; khóa cho sẵn vẫn được ghi.
        /// </summary>
        public void doInsert()
        {
            PropertyInfo[] cot = CacCot(LaCotGhi);
            DBcommon.ExecuteNonQuery_SQL("INSERT INTO " + tenBang + " (" + string.Join(",", cot.Select(c => c.Name))
                + ") VALUES (" + string.Join(",", cot.Select(c => "@" + c.Name)) + ")", ThamSo(cot));
        }

        /// <summary>
        /// Ghi mọi cột trừ khóa tự tăng.
        /// </summary>
        public virtual void doUpdate()
        {
            CapNhat(LaCotGhi);
        }

        public void doDelete()
        {
            DBcommon.ExecuteNonQuery_SQL("DELETE FROM " + tenBang + " WHERE " + khoa + "=@" + khoa + "_find", ThamSoKhoa());
        }

        protected void CapNhat(Func<string, bool> chon)
        {
            PropertyInfo[] cot = CacCot(chon);
            DBcommon.ExecuteNonQuery_SQL("UPDATE " + tenBang + " SET " + string.Join(",", cot.Select(c => c.Name + "=@" + c.Name))
                + " WHERE " + khoa + "=@" + khoa + "_find", ThamSo(cot).Append(ThamSoKhoa()).ToArray());
            // Khóa vừa được ghi (có thể đã đổi mã): lần cập nhật sau tìm dòng theo khóa mới.
            if (cot.Any(c => c.Name == khoa))
                GetType().GetProperty(khoa + "_find").SetValue(this, GetType().GetProperty(khoa).GetValue(this));
        }

        #endregion

        #region ---------- Hỗ trợ --------

        private bool LaCotGhi(string cot)
        {
            return !(khoaTuTang && cot == khoa);
        }

        private PropertyInfo[] CacCot(Func<string, bool> chon)
        {
            return GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(c => !c.Name.EndsWith("_find") && chon(c.Name)).ToArray();
        }

        private SqlParameter[] ThamSo(PropertyInfo[] cot)
        {
            return cot.Select(c => new SqlParameter(c.Name, c.GetValue(this))).ToArray();
        }

        private SqlParameter ThamSoKhoa()
        {
            return new SqlParameter(khoa + "_find", GetType().GetProperty(khoa + "_find").GetValue(this));
        }

        /// <summary>
        /// Ô đầu tiên của kết quả, hoặc giaTriRong khi không có dòng nào hay ô đó NULL.
        /// </summary>
        protected static object GiaTriDau(object giaTriRong, string sql, params SqlParameter[] p)
        {
            DataTable dt = DBcommon.GetDataTable_SQL(sql, p);
            if (dt.Rows.Count == 0 || dt.Rows[0].IsNull(0))
                return giaTriRong;
            return dt.Rows[0][0];
        }

        #endregion
    }
}
