using System;
using System.Collections.Generic;
using System.Text;
using System.Globalization;

namespace Selvinex.Common
{
	/// <summary>
	/// Provides localization methods.
	/// </summary>
	internal static class Localizer
	{
		/// <summary>
		/// IsEnglish and IsGerman compare only the two-letter language code, so for example "de-AT"
		/// counts as German and "en-GB" as English.
		/// </summary>
		public static CultureInfo
			ENGLISH_CULTURE = CultureInfo.GetCultureInfo("en-US"),
			GERMAN_CULTURE = CultureInfo.GetCultureInfo("de-DE");

		/// <summary>
		/// Captured once at type initialization; later changes of the thread culture do not change
		/// it.
		/// </summary>
		private static CultureInfo culture = CultureInfo.CurrentCulture;
		private static List<LocalizerGroup> groups = new List<LocalizerGroup>();

		/// <summary>
		/// Gets or sets the current localizer culture to be used.
		/// </summary>
		public static CultureInfo Culture
		{
			get { return culture; }
			// Changing the culture does not clear cached groups. Lookups in the new culture build
			// their own group.
			set { culture = value; }
		}

		public static bool IsEnglish
		{
			get { return culture.TwoLetterISOLanguageName == ENGLISH_CULTURE.TwoLetterISOLanguageName; }
		}

		public static bool IsGerman
		{
			get { return culture.TwoLetterISOLanguageName == GERMAN_CULTURE.TwoLetterISOLanguageName; }
		}

		/// <summary>
		/// Gets the localized string for the given enumeration entry.
		/// </summary>
		/// <param name="entry">The enumeration entry</param>
		/// <param name="culture">Culture for the localization process</param>
		/// <param name="args">Optional arguments</param>
		public static string GetString(CultureInfo culture, Enum entry, params object[] args)
		{
			LocalizerGroup group;

			// Groups are cached per enum type and culture. Creation, including loading the XML
			// resource, happens inside the lock, so concurrent first lookups do not add duplicate
			// groups.
			lock (groups)
			{
				group = groups.Find(
					delegate(LocalizerGroup i)
					{
						return i.Enumeration == entry.GetType() && i.Culture == culture;
					});

				// Create a new group if it doesn't exist
				if (group == null)
					groups.Add(group = new LocalizerGroup(entry.GetType(), culture));
			}

			// Get the final string and post format if arguments are given
			var text = group.Table[entry.ToString()] as String;

			// Not found?
			if (text == null)
				return entry.ToString();
			// A missing entry has already returned the plain enum name, unformatted. Formatting
			// runs only when arguments are given, so a text with literal braces comes back
			// unchanged when called without arguments.
			if (args != null && args.Length > 0)
				return string.Format(text, args);

			return text;
		}

		/// <summary>
		/// Gets the localized string for the given enumeration entry.
		/// </summary>
		/// <param name="entry">The enumeration entry</param>
		/// <param name="args">Optional arguments</param>
		public static string GetString(this Enum entry, params object[] args)
		{
			// Extension form that uses Culture as it is at the moment of the call.
			return GetString(Culture, entry, args);
		}

		/// <summary>
		/// Gets the localized string for the given enumeration entry.
		/// </summary>
		/// <param name="entry">The enumeration entry</param>
		/// <param name="args">Optional arguments</param>
		public static string GetEnglishString(Enum entry, params object[] args)
		{
			return GetString(ENGLISH_CULTURE, entry, args);
		}

		/// <summary>
		/// Gets the localized string for the given enumeration entry.
		/// </summary>
		/// <param name="entry">The enumeration entry</param>
		/// <param name="args">Optional arguments</param>
		public static string GetGermanString(Enum entry, params object[] args)
		{
			return GetString(GERMAN_CULTURE, entry, args);
		}

		/// <summary>
		/// Gets the localized string for the given enumeration entry with ellipsis.
		/// </summary>
		/// <param name="entry">The enumeration entry</param>
		/// <param name="args">Optional arguments</param>
		public static string GetEllipsisString(CultureInfo culture, Enum entry, params object[] args)
		{
			return Strings.AddEllipsis(GetString(culture, entry, args));
		}

		/// <summary>
		/// Gets the localized string for the given enumeration entry with ellipsis.
		/// </summary>
		/// <param name="entry">The enumeration entry</param>
		/// <param name="args">Optional arguments</param>
		public static string GetEllipsisString(Enum entry, params object[] args)
		{
			// The ellipsis is appended after formatting, e.g. "Save" becomes "Save...".
			return Strings.AddEllipsis(GetString(Culture, entry, args));
		}

		/// <summary>
		/// Gets a localized string for a boolean.
		/// </summary>
		public static string GetBooleanString(bool value)
		{
			// Uses the current Culture. An untranslated caption returns "WordNo" or "WordYes".
			if(!value)
				return Localizer.GetString(LocalizerCaption.WordNo);

			return Localizer.GetString(LocalizerCaption.WordYes);
		}
	}
}
