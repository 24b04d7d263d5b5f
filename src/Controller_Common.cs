/*
 * Builds the message for an entered key that repeats another, quoting the value.
 */
namespace Library.Controller
{
    public class Controller_Common
    {
        public static string ThongBaoNhapBiTrung(string moTa, string giaTri)
        {
            return moTa + " [" + giaTri + "] đã bị trùng, xin vui lòng nhập lại !";
        }
    }
}
