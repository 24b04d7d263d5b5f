/*
 * Runs SQL on MariaDB through MySqlConnector and opens a new connection from KetNoi.ChuoiKetNoi on
 * every call. Both public methods hand their SqlParameter list to TaoLenh, which builds the
 * command. GetDataTable_SQL fills a table, then reads the query's schema and sets every column the
 * database numbers itself to count downward.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Library.ConnectDB;
using MySqlConnector;

namespace Library
{
    /// <summary>
    /// Chạy câu lệnh SQL trên MariaDB; mỗi SqlParameter được chuyển sang MySqlConnector theo tên
    /// và giá trị.
    /// </summary>
    public class DBcommon
    {
        public static DataTable GetDataTable_SQL(string sql, params SqlParameter[] p)
        {
            using (MySqlConnection cn = new MySqlConnection(KetNoi.ChuoiKetNoi))
            using (MySqlDataAdapter da = new MySqlDataAdapter(TaoLenh(cn, sql, p)))
            {
                DataTable dt = new DataTable();
                da.Fill(dt);
                // Cột do cơ sở dữ liệu tự đánh số: dòng mới của lưới nhận khóa tạm -1, -2, …
                DataTable schema = new DataTable();
                // The schema is read into a separate table to find which columns the database
                // numbers itself; those same columns are then adjusted in dt by name.
                da.FillSchema(schema, SchemaType.Source);
                foreach (DataColumn cot in schema.Columns)
                    if (cot.AutoIncrement)
                    {
                        DataColumn khoa = dt.Columns[cot.ColumnName];
                        // Seed and step are set before AutoIncrement is switched on, so the first
                        // row a grid adds gets -1 straight away.
                        khoa.AutoIncrementSeed = -1;
                        khoa.AutoIncrementStep = -1;
                        khoa.AutoIncrement = true;
                    }
                return dt;
            }
        }

        public static int ExecuteNonQuery_SQL(string sql, params SqlParameter[] p)
        {
            using (MySqlConnection cn = new MySqlConnection(KetNoi.ChuoiKetNoi))
            {
                // The connection is opened by hand only here; in GetDataTable_SQL the adapter
                // opens and closes it during Fill.
                cn.Open();
                return TaoLenh(cn, sql, p).ExecuteNonQuery();
            }
        }

        private static MySqlCommand TaoLenh(MySqlConnection cn, string sql, SqlParameter[] p)
        {
            MySqlCommand cmd = new MySqlCommand(sql, cn);
            foreach (SqlParameter thamSo in p)
                cmd.Parameters.AddWithValue("@" + thamSo.ParameterName.TrimStart('@'), thamSo.Value ?? DBNull.Value);
            return cmd;
        }
    }
}
