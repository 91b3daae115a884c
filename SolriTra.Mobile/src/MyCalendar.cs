/*
 * Declares a MyCalendar class with only a parameterless constructor and no members.
 */
namespace SolriTra.Mobile
{
    public class MyCalendar
    {
        public MyCalendar()
        {
        }
    }
}
