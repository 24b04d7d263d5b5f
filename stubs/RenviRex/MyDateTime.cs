// Stand-in for MyDateTime of RenviRex, the maker's helper library, which can't be had here:
// only the members that the controllers call, written from their callers.
namespace RenviRex
{
    public class MyDateTime
    {
        /// <summary>
        /// SQL condition: field falls on the same day as the parameter @field.
        /// </summary>
        public static string BuilDateWhere_Equa(string field)
        {
            return "DATE(" + field + ")=DATE(@" + field + ")";
        }

        /// <summary>
        /// SQL condition: field is in the same year as @field and on an earlier day.
        /// </summary>
        public static string BuilDateWhere_Compare(string field)
        {
            return "YEAR(" + field + ")=YEAR(@" + field + ") AND DATE(" + field + ")<DATE(@" + field + ")";
        }
    }
}
