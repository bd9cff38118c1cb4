/*
 * Formats an int as a short string of about three significant digits with a K, M or B suffix. The
 * suffix comes from the value's magnitude, while the number is scaled separately by repeated
 * division.
 */
namespace Scaffold
{
    public static class Extensions_Formatting
    {
        public static string KiloFormat(this int value)
        {
            // The suffix is picked from the magnitude: below 1000 in either sign it stays 1 and
            // gets no suffix. A value that rounds to 1000 of a suffix takes the next one.
            var divideBy = value <= -1000 ?
                              value <= -999500000  ? 1000000000
                            : value <= -999500     ? 1000000
                            :                        1000
                         : value >= 999500 ?
                              value >= 999500000   ? 1000000000
                            :                        1000000
                        : value >= 1000 ?
                                                     1000
                        :                            1;

            // divideBy serves only to pick the suffix; the number shown comes from the loop below.
            var suffix = divideBy == 1000000000 ?
                                                                            "B"
                             : divideBy == 1000000 ?
                                                                            "M"
                             : divideBy == 1000 ?
                                                                            "K"
                             :                                              "";

            var scaled = (float) value;
            // Dividing until the magnitude is under 999.5 keeps rounding from showing 1000: 999600
            // becomes 999.6, then 0.9996, printed as 1.00M.
            while ((scaled >= 999.5f) || (scaled <= -999.5f)){
                scaled /= 1000f;
            }
            
            // The scaled size picks the decimals: 1234567 scales to 1.234567 and shows as 1.23M,
            // 12.345 shows as 12.3, and 100 or more shows as a whole number.
            return
                    scaled <= -10 || scaled >= 10 ?
                        scaled <= -100 || scaled >= 100 ?
                                string.Format("{0:000}", scaled) + suffix :
                                        string.Format("{0:00.0}", scaled) + suffix :
                                    string.Format("{0:0.00}", scaled) + suffix;
            
        }
    }
}
