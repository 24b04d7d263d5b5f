/*
 * Maps the LoaiKhachHang customer-type table, where LoaiKhachHang is a key the caller gives, along
 * with STT and a description. Updates that rewrite the key also update LoaiKhachHang_find.
 */
namespace Library.Business
{
    public class Cls_LoaiKhachHang : Cls_BangDuLieu
    {
        public Cls_LoaiKhachHang() : base("LoaiKhachHang", "LoaiKhachHang", false) { }

        #region ---------- Thuộc tính --------
        public int LoaiKhachHang { get; set; }
        public int STT { get; set; }
        public string MoTaLoaiKhachHang { get; set; }
        public int LoaiKhachHang_find { get; set; }
        #endregion
    }
}
