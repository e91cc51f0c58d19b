using System;
using System.Windows.Forms;

namespace Selvinex.Common
{
	/// <summary>
	/// Pairs a value with display names; ToString supplies the combo box text.
	/// </summary>
	public class NamedValue<T>
	{
		public NamedValue(T value, String nickname, String english, String german, String group)
		{
			Value = value;
			Nickname = nickname;
			English = english;
			German = german;
			Group = group;
		}

		/// <summary>
		/// Holds the associated value.
		/// </summary>
		public T Value
		{
			get;
			private set;
		}

		/// <summary>
		/// Holds the nickname.
		/// </summary>
		public String Nickname
		{
			get;
			private set;
		}

		/// <summary>
		/// Holds the english name.
		/// </summary>
		public String English
		{
			get;
			private set;
		}

		/// <summary>
		/// Holds the german name.
		/// </summary>
		public String German
		{
			get;
			private set;
		}

		/// <summary>
		/// Holds the category.
		/// </summary>
		public String Group
		{
			get;
			private set;
		}

		/// <summary>
		/// May be called by the combobox display
		/// </summary>
		public String Name
		{
			get
			{
				// German is used only when the current language is German; every other language
				// gets the English name.
				var name = (Localizer.IsGerman ? German : English);
				// A null, empty or whitespace-only name falls back to Nickname, which may itself
				// be null.
				if (!string.IsNullOrWhiteSpace(name))
					return name;

				// as a fallback
				return Nickname;
			}
		}

		/// <summary>
		/// This method is called by the combobox display.
		/// </summary>
		public override string ToString()
		{
			return Name;
		}
	}
}
