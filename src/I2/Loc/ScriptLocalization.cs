/*
 * Static shortcuts to LocalizationManager.GetTermTranslation. Each overload passes its own
 * arguments and defaults the rest: RTL fixing from IsRight2Left, line length 0, and ignoreNumbers
 * false.
 */
namespace I2.Loc
{
    public static class ScriptLocalization
    {
        /// <summary>
        /// Only this overload takes RTL fixing from the current language direction.
        /// </summary>
        public static string Get(string Term)
        {
            return LocalizationManager.GetTermTranslation(Term, LocalizationManager.IsRight2Left, 0, false);
        }
        public static string Get(string Term, bool FixForRTL)
        {
            return LocalizationManager.GetTermTranslation(Term, FixForRTL, 0, false);
        }
        public static string Get(string Term, bool FixForRTL, int maxLineLengthForRTL)
        {
            return LocalizationManager.GetTermTranslation(Term, FixForRTL, maxLineLengthForRTL, false);
        }
        public static string Get(string Term, bool FixForRTL, int maxLineLengthForRTL, bool ignoreNumbers)
        {
            return LocalizationManager.GetTermTranslation(Term, FixForRTL, maxLineLengthForRTL, ignoreNumbers);
        }
    }
}
