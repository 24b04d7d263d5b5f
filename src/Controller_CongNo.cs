/*
 * Builds customer debt tables from purchase, payment, shipping, opening-balance and repayment
 * data. It works in three forms: a per-row balance as of a date, a yearly summary that keeps only
 * customers who still owe, and a dated ledger for one customer with a running balance. GetSoTienNo
 * returns one customer's balance for a year as a single number. The public column-name fields are
 * shared with other classes, which read these computed columns by name.
 */
using System;
using System.Data;
using Library.Business;

namespace Library.Controller
{
    public class Controller_CongNo
    {
        /// <summary>
        /// Other classes read computed columns through these names, for example fn_ConLai during
        /// the year-end carry forward, so renaming the text changes the columns they look up.
        /// </summary>
        public static string fn_TongTienToaHang = "TongTienToaHang";
        public static string fn_ConLai = "ConLai";

        public static DataTable GetCongNoKhachHang(DateTime date)
        {
            DataTable dt = Cls_XuatHangChiTiet.GetView_CongNoKhachHang(date);
            dt.Columns.Add(fn_TongTienToaHang, typeof(double));
            dt.Columns.Add(fn_ConLai, typeof(double));
            string maKhachHang = string.Empty;
            double TongTienToaHang, ThanhToan;
            foreach (DataRow dr in dt.Rows)
            {
                maKhachHang = dr["MaKhachHang"].ToString();
                ThanhToan = Convert.ToDouble(dr["ThanhToan"]);
                // The goods total for the customer up to the date plus this row's shipping fee;
                // for example, goods 1000 plus shipping 50 with a payment of 800 gives a total of
                // 1050 and ConLai of 250.
                TongTienToaHang = Cls_XuatHangChiTiet.GetTongTienToaHang(maKhachHang, date) + Convert.ToDouble(dr["PhiVanChuyen"]);

                dr[fn_TongTienToaHang] = TongTienToaHang;
                dr[fn_ConLai] = TongTienToaHang - ThanhToan;
            }
            return dt;
        }

        public static string fn_TraNoCu = "TraNoCu";

        public static DataTable GetCongNoKhachHangChung(int nam)
        {
            DataTable dt = CongNoKhachHang.Get_uc_BaoCaoCongNo_Chung(nam);
            // The DataTable evaluates this expression itself, so the returned table must contain
            // every named column or the Add fails; for example, 100 + 500 + 20 - 400 - 50 = 170.
            DataColumn column = new DataColumn(fn_ConLai, typeof(double), "NoDauKy+TongTienToaHang+PhiVanChuyen-ThanhToan-TraNoCu");
            dt.Columns.Add(column);

            string stt = string.Empty;
            foreach (DataRow dr in dt.Rows)
            {
                // STT goes through double so that a numeric value formats with at least two
                // digits: 3 becomes "03", giving "03 - description", while 100 stays "100".
                stt = Convert.ToDouble(dr["STT"]).ToString("00");
                dr["MoTaLoaiKhachHang"] = stt +" - "+ dr["MoTaLoaiKhachHang"].ToString();
            }

            DataView dv = dt.DefaultView;
            // Only customers with a non-zero balance are kept, and ToTable copies the filtered
            // rows into a new table.
            dv.RowFilter = fn_ConLai + "<>0";
            return dv.ToTable();
        }

        public static double GetSoTienNo(string maKhachHang, int nam)
        {
            DataTable dt = Cls_XuatHang.GetData_Sum_ThanhToanAndPhiVC(maKhachHang, nam);
            // With no summed payment row the result is 0, and the opening balance and repayments
            // are not read.
            if (dt.Rows.Count > 0)
            {
                double TongTienToaHang = Controller_XuatHangChiTiet.GetTongTienToaHang(maKhachHang, nam);
                double ThanhToan = Convert.ToDouble(dt.Rows[0]["ThanhToan"]);
                double PhiVanChuyen = Convert.ToDouble(dt.Rows[0]["PhiVanChuyen"]);
                double SoTienTra = Cls_KhachHang_TraNo.GetTongTienDaTra(maKhachHang, nam);
                double Dauky = Cls_KhachHang.GetNoDauKy(maKhachHang,nam);

                // For example, goods 900 + shipping 100 + opening 200 - paid 700 - repaid 150
                // gives 350.
                double SoTienNo = TongTienToaHang + PhiVanChuyen + Dauky - ThanhToan - SoTienTra;
                return SoTienNo;
            }
            else
                return 0;
        }

        public static string fn_NoLuyKe = "NoLuyKe";

        public static DataTable GetCongNoChiTiet_MaKhachHang(string maKhachHang, int nam)
        {
            try
            {
                DataTable dt = Cls_XuatHang.GetXuatHang_TheoMaKhachHang(maKhachHang, nam);
                DataTable dtTraNo = Cls_KhachHang_TraNo.GetKhachHang_By_MaKhachHang(maKhachHang, nam);

                dt.Columns.Add(fn_TongTienToaHang, typeof(double)).DefaultValue = 0;
                dt.Columns.Add(fn_ConLai, typeof(double)).DefaultValue = 0;
                DataColumn dcNoLuyKe = new DataColumn(fn_NoLuyKe, typeof(double));
                dcNoLuyKe.DefaultValue = 0;
                dt.Columns.Add(dcNoLuyKe);
                DataColumn dcSoTienTra = new DataColumn("SoTienTra", typeof(double));
                dcSoTienTra.DefaultValue = 0;
                dt.Columns.Add(dcSoTienTra);

                int id_XuatHang;
                double TongTienToaHang, ThanhToan, PhiVanChuyen, ConLai;
                double NoDauKy = Cls_KhachHang.GetNoDauKy(maKhachHang,nam);
                foreach (DataRow dr in dt.Rows)
                {
                    id_XuatHang = Convert.ToInt32(dr["ID_XuatHang"]);
                    ThanhToan = Convert.ToDouble(dr["ThanhToan"]);
                    PhiVanChuyen = Convert.ToDouble(dr["PhiVanChuyen"]);

                    // This goods total is taken per shipment id rather than per customer and date.
                    TongTienToaHang = Cls_XuatHangChiTiet.GetTongTienToaHang(id_XuatHang);
                    ConLai = TongTienToaHang + PhiVanChuyen - ThanhToan;

                    // The label replaces the shipment code, so purchase rows and repayment rows
                    // are told apart by this column.
                    dr["MaXuatHang"] = "Mua hàng";
                    dr[fn_TongTienToaHang] = TongTienToaHang;
                    dr[fn_ConLai] = ConLai;
                }

                DataRow RowTraNo;
                foreach (DataRow drTraNo in dtTraNo.Rows)
                {
                    RowTraNo = dt.NewRow();
                    RowTraNo["SoTienTra"] = drTraNo["SoTienTra"];
                    // The repayment date goes into NgayXuat so that the sort below interleaves
                    // repayments with purchases by date.
                    RowTraNo["NgayXuat"] = drTraNo["NgayTra"];
                    RowTraNo["MaXuatHang"] = "Trả nợ";
                    dt.Rows.Add(RowTraNo);
                }

                DataView dv = dt.DefaultView;
                dv.Sort = "NgayXuat";
                // The sorted order is copied into a new table because the next loop reaches the
                // previous row by index.
                DataTable newDT = dv.ToTable();

                int inx = 0;
                double _ConLai = 0, LuyKeTruoc = 0, soTienTra = 0;
                foreach (DataRow dr in newDT.Rows)
                {
                    // The first row starts from its own NoLuyKe (default 0) plus the opening
                    // balance. Each later row adds to the NoLuyKe just written on the row before
                    // it; for example, opening 100, then a purchase with ConLai 300 gives 400,
                    // then a repayment of 150 gives 250.
                    if (inx == 0)
                    {
                        _ConLai = Convert.ToDouble(dr[fn_NoLuyKe]) + Convert.ToDouble(dr[fn_ConLai]) - Convert.ToDouble(dr["SoTienTra"]);
                        // add no dau ky
                        _ConLai += NoDauKy;
                    }
                    else
                    {
                        LuyKeTruoc = Convert.ToDouble(newDT.Rows[inx - 1][fn_NoLuyKe]);
                        ConLai = Convert.ToDouble(dr[fn_ConLai]);
                        soTienTra = Convert.ToDouble(dr["SoTienTra"]);
                        _ConLai = LuyKeTruoc + ConLai - soTienTra;
                    }
                    dr[fn_NoLuyKe] = _ConLai;
                    inx++;
                    // The accumulators are reset after each row, so no value carries over except
                    // through the NoLuyKe column.
                    _ConLai = 0;
                    LuyKeTruoc = 0;
                    soTienTra = 0;
                }

                return newDT;
            }
            catch (Exception ex)
            { throw ex; }
        }
    }
}
