/*
 * Named brand colors as integer values; the other GUI color enums reuse many of these values.
 */
namespace Selvinex.GUI
{
    internal enum SelvinexColorBrandDye
    {
        PrimaryDarkBlue = 15722,
        PrimaryCyan100 = 40672,
        /// <summary>
        /// PrimaryText and LayoutBackground share one value, so they are aliases: they compare
        /// equal, and a name lookup for that value returns only one of the two.
        /// </summary>
        PrimaryText = 16777215,
        LayoutCyan70 = 1817577,
        LayoutCyan50 = 8704240,
        LayoutCyan35 = 11591669,
        LayoutAzure = 15397625,
        LayoutLavender = 14148333,
        LayoutText = 1644825,
        SecondaryDeepPink = 13762671,
        SecondaryGreen = 7715643,
        SecondaryDarkGray = 4144959,
        SecondaryDeepGreen = 37475,
        SecondaryMaroon = 10551296,
        SecondaryPurple = 7667815,
        SecondaryDarkOrange = 13526016,
        SecondaryGold = 14203426,
        SecondaryGray = 10066329,
        SecondaryDarkBrown = 5182208,
        LayoutBackground = 16777215,
        DarkGray10Percent = 15132390,
        BrightGray30Percent = 11776947,
    }
}
