/*
 * Maps the LoaiHang product-type table, where the number LoaiHang is both the key and a column the
 * caller gives, along with STT and a description.
 */
namespace Library.Business
{
    public class Cls_LoaiHang : Cls_BangDuLieu
    {
        public Cls_LoaiHang() : base("LoaiHang", "LoaiHang", false) { }

        #region ---------- Thuộc tính --------
        public int LoaiHang { get; set; }
        public int STT { get; set; }
        public string MoTaLoaiHang { get; set; }
        public int LoaiHang_find { get; set; }
        #endregion
    }
}
