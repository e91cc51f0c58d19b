/*
 * Loads one XAML resource dictionary once and republishes its entries as typed static fields, so
 * code can use the shared brushes, colors, fonts, sizes, dash patterns, logo image and claim
 * string without its own resource lookup. Every field initializer goes through GetResource, which
 * reads the dictionary held in resources and throws when a key is missing, so the XAML file and
 * the keys listed here must be kept in step. The Color fields are copied from the brushes after
 * those are loaded, which relies on the textual order of the initializers. The FormatText
 * overloads chain down to one constructor call, filling in the regular font size and a default
 * typeface.
 */
namespace Selvinex.WPF {
    using System.Windows;
    using System.Windows.Media;
    
    
    /// <summary>
    /// Type initialization runs every field initializer below in order; if one of them throws, the
    /// runtime wraps that in a TypeInitializationException and every later access to any BrandStyle
    /// member fails the same way, so one bad entry in the dictionary disables the whole class.
    /// </summary>
    internal static class BrandStyle {
        
        /// <summary>
        /// Must stay the first field: static initializers run top to bottom, and every later one
        /// calls GetResource, which reads this field, so placed below them it would still be null
        /// when they run. Helpers.LoadDictionary turns the name into the relative URI
        /// /Selvinex;component/UI/BrandStyle.xaml and casts the loaded root, so that XAML's root
        /// element must be a ResourceDictionary.
        /// </summary>
        private static readonly System.Windows.ResourceDictionary resources = Helpers.LoadDictionary("BrandStyle");

        /// <summary>
        /// Each brush field casts the looked-up object directly, so an entry with the right key but
        /// another type, such as a LinearGradientBrush or a boxed Color, throws
        /// InvalidCastException during type initialization. The readonly modifier fixes only the
        /// reference; all callers share this one brush instance.
        /// </summary>
        public static readonly System.Windows.Media.SolidColorBrush BRUSH_AZURE = ((System.Windows.Media.SolidColorBrush)(GetResource("Azure")));

        public static readonly System.Windows.Media.SolidColorBrush BRUSH_AZURE_DARKER_1 = ((System.Windows.Media.SolidColorBrush)(GetResource("AzureDarker1")));

        public static readonly System.Windows.Media.SolidColorBrush BRUSH_AZURE_DARKER_2 = ((System.Windows.Media.SolidColorBrush)(GetResource("AzureDarker2")));

        public static readonly System.Windows.Media.SolidColorBrush BRUSH_BRIGHT_TEXT = ((System.Windows.Media.SolidColorBrush)(GetResource("BrightText")));

        public static readonly System.Windows.Media.SolidColorBrush BRUSH_CYAN_50 = ((System.Windows.Media.SolidColorBrush)(GetResource("Cyan50")));

        public static readonly System.Windows.Media.SolidColorBrush BRUSH_CYAN = ((System.Windows.Media.SolidColorBrush)(GetResource("Cyan")));

        public static readonly System.Windows.Media.SolidColorBrush BRUSH_CYAN_BRIGHTER_1 = ((System.Windows.Media.SolidColorBrush)(GetResource("CyanBrighter1")));

        public static readonly System.Windows.Media.SolidColorBrush BRUSH_CYAN_BRIGHTER_2 = ((System.Windows.Media.SolidColorBrush)(GetResource("CyanBrighter2")));

        public static readonly System.Windows.Media.SolidColorBrush BRUSH_DARK_BLUE = ((System.Windows.Media.SolidColorBrush)(GetResource("DarkBlue")));

        public static readonly System.Windows.Media.SolidColorBrush BRUSH_DARK_BLUE_BRIGHTER_1 = ((System.Windows.Media.SolidColorBrush)(GetResource("DarkBlueBrighter1")));

        public static readonly System.Windows.Media.SolidColorBrush BRUSH_DARK_BLUE_BRIGHTER_2 = ((System.Windows.Media.SolidColorBrush)(GetResource("DarkBlueBrighter2")));

        public static readonly System.Windows.Media.SolidColorBrush BRUSH_DARK_BROWN = ((System.Windows.Media.SolidColorBrush)(GetResource("DarkBrown")));

        public static readonly System.Windows.Media.SolidColorBrush BRUSH_DARK_BROWN_BRIGHTER_1 = ((System.Windows.Media.SolidColorBrush)(GetResource("DarkBrownBrighter1")));

        public static readonly System.Windows.Media.SolidColorBrush BRUSH_DARK_BROWN_BRIGHTER_2 = ((System.Windows.Media.SolidColorBrush)(GetResource("DarkBrownBrighter2")));

        public static readonly System.Windows.Media.SolidColorBrush BRUSH_DARK_GRAY = ((System.Windows.Media.SolidColorBrush)(GetResource("DarkGray")));

        public static readonly System.Windows.Media.SolidColorBrush BRUSH_DARK_GRAY_BRIGHTER_1 = ((System.Windows.Media.SolidColorBrush)(GetResource("DarkGrayBrighter1")));

        public static readonly System.Windows.Media.SolidColorBrush BRUSH_DARK_GRAY_BRIGHTER_2 = ((System.Windows.Media.SolidColorBrush)(GetResource("DarkGrayBrighter2")));

        public static readonly System.Windows.Media.SolidColorBrush BRUSH_DARK_ORANGE = ((System.Windows.Media.SolidColorBrush)(GetResource("DarkOrange")));

        public static readonly System.Windows.Media.SolidColorBrush BRUSH_DARK_ORANGE_BRIGHTER_1 = ((System.Windows.Media.SolidColorBrush)(GetResource("DarkOrangeBrighter1")));

        public static readonly System.Windows.Media.SolidColorBrush BRUSH_DARK_ORANGE_BRIGHTER_2 = ((System.Windows.Media.SolidColorBrush)(GetResource("DarkOrangeBrighter2")));

        public static readonly System.Windows.Media.SolidColorBrush BRUSH_DARK_TEXT = ((System.Windows.Media.SolidColorBrush)(GetResource("DarkText")));

        public static readonly System.Windows.Media.SolidColorBrush BRUSH_DEEP_GREEN = ((System.Windows.Media.SolidColorBrush)(GetResource("DeepGreen")));

        public static readonly System.Windows.Media.SolidColorBrush BRUSH_DEEP_GREEN_BRIGHTER_1 = ((System.Windows.Media.SolidColorBrush)(GetResource("DeepGreenBrighter1")));

        public static readonly System.Windows.Media.SolidColorBrush BRUSH_DEEP_GREEN_BRIGHTER_2 = ((System.Windows.Media.SolidColorBrush)(GetResource("DeepGreenBrighter2")));

        public static readonly System.Windows.Media.SolidColorBrush BRUSH_DEEP_PINK = ((System.Windows.Media.SolidColorBrush)(GetResource("DeepPink")));

        public static readonly System.Windows.Media.SolidColorBrush BRUSH_GOLD = ((System.Windows.Media.SolidColorBrush)(GetResource("Gold")));

        public static readonly System.Windows.Media.SolidColorBrush BRUSH_GRAY = ((System.Windows.Media.SolidColorBrush)(GetResource("Gray")));

        public static readonly System.Windows.Media.SolidColorBrush BRUSH_GREEN = ((System.Windows.Media.SolidColorBrush)(GetResource("Green")));

        public static readonly System.Windows.Media.SolidColorBrush BRUSH_LAVENDER = ((System.Windows.Media.SolidColorBrush)(GetResource("Lavender")));

        public static readonly System.Windows.Media.SolidColorBrush BRUSH_LAVENDER_DARKER_1 = ((System.Windows.Media.SolidColorBrush)(GetResource("LavenderDarker1")));

        public static readonly System.Windows.Media.SolidColorBrush BRUSH_LAVENDER_DARKER_2 = ((System.Windows.Media.SolidColorBrush)(GetResource("LavenderDarker2")));

        public static readonly System.Windows.Media.SolidColorBrush BRUSH_MAROON = ((System.Windows.Media.SolidColorBrush)(GetResource("Maroon")));

        public static readonly System.Windows.Media.SolidColorBrush BRUSH_MAROON_BRIGHTER_1 = ((System.Windows.Media.SolidColorBrush)(GetResource("MaroonBrighter1")));

        public static readonly System.Windows.Media.SolidColorBrush BRUSH_MAROON_BRIGHTER_2 = ((System.Windows.Media.SolidColorBrush)(GetResource("MaroonBrighter2")));

        public static readonly System.Windows.Media.SolidColorBrush BRUSH_PURPLE = ((System.Windows.Media.SolidColorBrush)(GetResource("Purple")));

        public static readonly System.Windows.Media.SolidColorBrush BRUSH_PURPLE_BRIGHTER_1 = ((System.Windows.Media.SolidColorBrush)(GetResource("PurpleBrighter1")));

        public static readonly System.Windows.Media.SolidColorBrush BRUSH_PURPLE_BRIGHTER_2 = ((System.Windows.Media.SolidColorBrush)(GetResource("PurpleBrighter2")));

        public static readonly System.Windows.Media.SolidColorBrush BRUSH_SCROLL_BAR = ((System.Windows.Media.SolidColorBrush)(GetResource("ScrollBar")));

        public static readonly System.Windows.Media.SolidColorBrush BRUSH_SCROLL_BAR_DARKER_1 = ((System.Windows.Media.SolidColorBrush)(GetResource("ScrollBarDarker1")));

        public static readonly System.Windows.Media.SolidColorBrush BRUSH_SCROLL_BAR_DARKER_2 = ((System.Windows.Media.SolidColorBrush)(GetResource("ScrollBarDarker2")));

        /// <summary>
        /// Color is a struct, so each of these fields holds a copy of the brush's color as it was
        /// when the class was initialized and does not follow later changes to the brush. These
        /// initializers must stay below the brush fields they read, because a brush field read
        /// before its own initializer has run is still null and .Color would throw
        /// NullReferenceException.
        /// </summary>
        public static readonly System.Windows.Media.Color COLOR_AZURE = BRUSH_AZURE.Color;

        public static readonly System.Windows.Media.Color COLOR_AZURE_DARKER_1 = BRUSH_AZURE_DARKER_1.Color;

        public static readonly System.Windows.Media.Color COLOR_AZURE_DARKER_2 = BRUSH_AZURE_DARKER_2.Color;

        public static readonly System.Windows.Media.Color COLOR_BRIGHT_TEXT = BRUSH_BRIGHT_TEXT.Color;

        public static readonly System.Windows.Media.Color COLOR_CYAN_50 = BRUSH_CYAN_50.Color;

        public static readonly System.Windows.Media.Color COLOR_CYAN = BRUSH_CYAN.Color;

        public static readonly System.Windows.Media.Color COLOR_CYAN_BRIGHTER_1 = BRUSH_CYAN_BRIGHTER_1.Color;

        public static readonly System.Windows.Media.Color COLOR_CYAN_BRIGHTER_2 = BRUSH_CYAN_BRIGHTER_2.Color;

        public static readonly System.Windows.Media.Color COLOR_DARK_BLUE = BRUSH_DARK_BLUE.Color;

        public static readonly System.Windows.Media.Color COLOR_DARK_BLUE_BRIGHTER_1 = BRUSH_DARK_BLUE_BRIGHTER_1.Color;

        public static readonly System.Windows.Media.Color COLOR_DARK_BLUE_BRIGHTER_2 = BRUSH_DARK_BLUE_BRIGHTER_2.Color;

        public static readonly System.Windows.Media.Color COLOR_DARK_BROWN = BRUSH_DARK_BROWN.Color;

        public static readonly System.Windows.Media.Color COLOR_DARK_BROWN_BRIGHTER_1 = BRUSH_DARK_BROWN_BRIGHTER_1.Color;

        public static readonly System.Windows.Media.Color COLOR_DARK_BROWN_BRIGHTER_2 = BRUSH_DARK_BROWN_BRIGHTER_2.Color;

        public static readonly System.Windows.Media.Color COLOR_DARK_GRAY = BRUSH_DARK_GRAY.Color;

        public static readonly System.Windows.Media.Color COLOR_DARK_GRAY_BRIGHTER_1 = BRUSH_DARK_GRAY_BRIGHTER_1.Color;

        public static readonly System.Windows.Media.Color COLOR_DARK_GRAY_BRIGHTER_2 = BRUSH_DARK_GRAY_BRIGHTER_2.Color;

        public static readonly System.Windows.Media.Color COLOR_DARK_ORANGE = BRUSH_DARK_ORANGE.Color;

        public static readonly System.Windows.Media.Color COLOR_DARK_ORANGE_BRIGHTER_1 = BRUSH_DARK_ORANGE_BRIGHTER_1.Color;

        public static readonly System.Windows.Media.Color COLOR_DARK_ORANGE_BRIGHTER_2 = BRUSH_DARK_ORANGE_BRIGHTER_2.Color;

        public static readonly System.Windows.Media.Color COLOR_DARK_TEXT = BRUSH_DARK_TEXT.Color;

        public static readonly System.Windows.Media.Color COLOR_DEEP_GREEN = BRUSH_DEEP_GREEN.Color;

        public static readonly System.Windows.Media.Color COLOR_DEEP_GREEN_BRIGHTER_1 = BRUSH_DEEP_GREEN_BRIGHTER_1.Color;

        public static readonly System.Windows.Media.Color COLOR_DEEP_GREEN_BRIGHTER_2 = BRUSH_DEEP_GREEN_BRIGHTER_2.Color;

        public static readonly System.Windows.Media.Color COLOR_DEEP_PINK = BRUSH_DEEP_PINK.Color;

        public static readonly System.Windows.Media.Color COLOR_GOLD = BRUSH_GOLD.Color;

        public static readonly System.Windows.Media.Color COLOR_GRAY = BRUSH_GRAY.Color;

        public static readonly System.Windows.Media.Color COLOR_GREEN = BRUSH_GREEN.Color;

        public static readonly System.Windows.Media.Color COLOR_LAVENDER = BRUSH_LAVENDER.Color;

        public static readonly System.Windows.Media.Color COLOR_LAVENDER_DARKER_1 = BRUSH_LAVENDER_DARKER_1.Color;

        public static readonly System.Windows.Media.Color COLOR_LAVENDER_DARKER_2 = BRUSH_LAVENDER_DARKER_2.Color;

        public static readonly System.Windows.Media.Color COLOR_MAROON = BRUSH_MAROON.Color;

        public static readonly System.Windows.Media.Color COLOR_MAROON_BRIGHTER_1 = BRUSH_MAROON_BRIGHTER_1.Color;

        public static readonly System.Windows.Media.Color COLOR_MAROON_BRIGHTER_2 = BRUSH_MAROON_BRIGHTER_2.Color;

        public static readonly System.Windows.Media.Color COLOR_PURPLE = BRUSH_PURPLE.Color;

        public static readonly System.Windows.Media.Color COLOR_PURPLE_BRIGHTER_1 = BRUSH_PURPLE_BRIGHTER_1.Color;

        public static readonly System.Windows.Media.Color COLOR_PURPLE_BRIGHTER_2 = BRUSH_PURPLE_BRIGHTER_2.Color;

        public static readonly System.Windows.Media.Color COLOR_SCROLL_BAR = BRUSH_SCROLL_BAR.Color;

        public static readonly System.Windows.Media.Color COLOR_SCROLL_BAR_DARKER_1 = BRUSH_SCROLL_BAR_DARKER_1.Color;

        public static readonly System.Windows.Media.Color COLOR_SCROLL_BAR_DARKER_2 = BRUSH_SCROLL_BAR_DARKER_2.Color;

        /// <summary>
        /// The font families are taken from the dictionary rather than built from a name here, so
        /// what each field resolves to is defined entirely in the XAML.
        /// </summary>
        public static readonly System.Windows.Media.FontFamily FONT_FAMILY_CALIBRI = ((System.Windows.Media.FontFamily)(GetResource("Calibri")));

        public static readonly System.Windows.Media.FontFamily FONT_FAMILY_FAGO_PRO = ((System.Windows.Media.FontFamily)(GetResource("FaGoPro")));

        /// <summary>
        /// A cast from object to double unboxes, which succeeds only when the stored entry is a
        /// boxed double; an entry stored as another numeric type, such as an Int32 of 14, throws
        /// InvalidCastException instead of converting. WPF sizes are in device-independent units of
        /// 1/96 inch, so an em size of 12 is 12/96 = 0.125 inch.
        /// </summary>
        public static readonly double FONT_SIZE_REGULAR = ((double)(GetResource("FontSizeRegular")));

        public static readonly double FONT_SIZE_MEDIUM = ((double)(GetResource("FontSizeMedium")));

        public static readonly double FONT_SIZE_LARGE = ((double)(GetResource("FontSizeLarge")));

        /// <summary>
        /// Unboxed with the same exact-type rule as the font sizes. Nothing here checks the range;
        /// WPF opacity runs from 0.0 to 1.0, so the dictionary entry has to lie within it.
        /// </summary>
        public static readonly double INACTIVE_CONTROL_OPACITY = ((double)(GetResource("InactiveControlOpacity")));

        /// <summary>
        /// A dash array lists alternating dash and gap lengths in multiples of the stroke
        /// thickness; with {2, 1} and a thickness of 1.5, dashes are 3 units long and gaps 1.5.
        /// Like the brushes, this one collection object is shared by every user of the field.
        /// </summary>
        public static readonly System.Windows.Media.DoubleCollection DASH_ARRAY_FOCUS = ((System.Windows.Media.DoubleCollection)(GetResource("DashArrayFocus")));

        public static readonly System.Windows.Media.DoubleCollection DASH_ARRAY_PLACEHOLDER = ((System.Windows.Media.DoubleCollection)(GetResource("DashArrayPlaceholder")));

        /// <summary>
        /// Typed as the abstract ImageSource, so the entry may be any concrete type derived from
        /// it, for example a BitmapImage or a DrawingImage.
        /// </summary>
        public static readonly System.Windows.Media.ImageSource IMAGE_LOGO = ((System.Windows.Media.ImageSource)(GetResource("LogoImage")));

        /// <summary>
        /// The (string) cast passes a string through and throws InvalidCastException for any other
        /// type; the key is used as it stands.
        /// </summary>
        public static readonly string STRING_CLAIM = ((string)(GetResource("miteinander")));

        /// <summary>
        /// Gets a dictionary item from the brand resource dictionary.
        /// </summary>
        /// <param name="key">The key of the item.</param>
        /// <returns>The item with the given key.</returns>
        private static object GetResource(string key) {
            // The ResourceDictionary indexer also searches merged dictionaries and returns null
            // for a key it does not hold rather than throwing, so the null check below is what
            // turns a missing key into an error.
            object value = resources[key];
            if ((value != null)) {
                return value;
            }
            // The exception is created without the key, so when it surfaces wrapped in a
            // TypeInitializationException the failing key has to be found by comparing the keys
            // above with the XAML. An entry whose value is null is treated the same as a missing
            // key.
            throw new System.Windows.ResourceReferenceKeyNotFoundException();
        }

        /// <summary>
        /// Creates a formatted text with the design typeface.
        /// </summary>
        /// <param name="text">The text to be formatted as text.</param>
        /// <param name="font">The typeface to be used.</param>
        /// <param name="size">The size to render the text with.</param>
        public static System.Windows.Media.FormattedText FormatText(string text, System.Windows.Media.Typeface font, double size) {
            // Culture is fixed to the invariant culture and flow to left-to-right whatever the
            // current UI culture, and the foreground is the black system brush; a caller wanting a
            // brand color must set it on the returned object, for example with SetForegroundBrush.
            // Each call returns a new FormattedText.
            return new System.Windows.Media.FormattedText(text, System.Globalization.CultureInfo.InvariantCulture, System.Windows.FlowDirection.LeftToRight, font, size, System.Windows.Media.Brushes.Black);
        }

        /// <summary>
        /// Creates a formatted text with the design typeface.
        /// </summary>
        /// <param name="text">The text to be formatted as text.</param>
        /// <param name="font">The typeface to be used.</param>
        public static System.Windows.Media.FormattedText FormatText(string text, System.Windows.Media.Typeface font) {
            // Supplies FONT_SIZE_REGULAR as the size, so FormatText(s, f) gives the same result as
            // FormatText(s, f, FONT_SIZE_REGULAR).
            return BrandStyle.FormatText(text, font, BrandStyle.FONT_SIZE_REGULAR);
        }

        /// <summary>
        /// Creates a formatted text with the default typeface.
        /// </summary>
        /// <param name="text">The text to be formatted and rendered.</param>
        public static System.Windows.Media.FormattedText FormatText(string text) {
            // Builds a new typeface from FONT_FAMILY_CALIBRI with normal style, weight and stretch
            // on every call and passes it to the two-argument overload, which adds the regular
            // size; FormatText("OK") therefore measures "OK" in that family at FONT_SIZE_REGULAR,
            // in black, with the invariant culture.
            return BrandStyle.FormatText(text, new System.Windows.Media.Typeface(FONT_FAMILY_CALIBRI, FontStyles.Normal, FontWeights.Normal, FontStretches.Normal));
        }
    }
}
