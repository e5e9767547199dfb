/*
 * Internal enum that names the kinds of anti-addiction tip the library distinguishes.
 */
namespace SeldaLor
{
    internal enum AntiAddictionTipsType
    {
        Cert, Curfew, HolidayMaxTime, HolidayWarnTime, NoneHolidayMaxTime, NoneHolidayWarnTime, Prohibit
    }
}
