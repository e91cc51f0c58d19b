/*
 * Maps a numeric value to a list of captioned keys. The constructor turns each enum item into a
 * key holding its decimal value and its localized caption. Text translates between a caption and
 * Number, and Validity checks that Data has the byte count the subclass gives in Length and that
 * Number matches a key. Subclasses store Number in Data and create their own instance for cloning.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selvinex.Common;

namespace Selvinex.SMP.Legacy
{
	/// <summary>
	/// Configuration parameter with textual keys.
	/// </summary>
	abstract internal class KeyParameter : ConfigurationParameter, INumericValue
	{
		/// <summary>
		/// Byte count that Validity requires of Data.
		/// </summary>
		abstract protected int Length { get; }

		/// <summary>
		/// Gets and sets the numeric value.
		/// </summary>
		abstract public decimal Number { get; set; }

		protected KeyParameter(SmpDataType type, SmpAdiParamCode code, SmpUserType read, SmpUserType write, Enum group, Enum[] items)
			: base(type, code, read, write, group)
		{
			var keys = new List<KeyParameterValueKey>();
			// An item whose underlying value is 2 becomes the key 2 with that item's localized
			// caption. Duplicate values are kept, and lookups return the first one.
			foreach (var item in items)
				keys.Add(new KeyParameterValueKey(Convert.ToDecimal(item), Localizer.GetString(item)));
			Keys = keys.ToArray();
		}

		/// <summary>
		/// Gets all possible keys.
		/// </summary>
		public KeyParameterValueKey[] Keys
		{
			get;
			protected set;
		}

		/// <summary>
		/// Gets the textual representation.
		/// </summary>
		public override string Text
		{
			// If no key has this Number, Array.Find returns a default key, so Text is null.
			get { return (Array.Find(Keys, i => i.Number == Number).Text); }
			set
			{
				// The caption is matched without regard to case. Any other string must parse as a
				// decimal number, and a number that is not among the keys is still stored;
				// Validity reports it later.
				if (Array.Exists(Keys, i => i.Text.Equals(value, StringComparison.InvariantCultureIgnoreCase)))
				{
					Number = Array.Find(Keys, i => i.Text.Equals(value, StringComparison.InvariantCultureIgnoreCase)).Number;
				}
				else
				{
					Number = decimal.Parse(value);
				}
			}
		}

		/// <summary>
		/// Gets whether this parameter value is valid.
		/// </summary>
		/// <returns>Whether this parameter value is valid.</returns>
		override public ConfigurationParameterDataValidity Validity
		{
			get
			{
				if (Data == null)
					return ConfigurationParameterDataValidity.NoData;
				// The length is checked before Number is read, so a subclass getter only decodes
				// Data of the right size.
				if (Data.Length != Length)
					return ConfigurationParameterDataValidity.WrongLength;
				if (!Array.Exists(Keys, i => i.Number == Number))
					return ConfigurationParameterDataValidity.InvalidValue;
				return ConfigurationParameterDataValidity.Ok;
			}
		}

		abstract protected KeyParameter CloneKeyParameter();

		protected override ConfigurationParameter CloneConfigurationParameter()
		{
			// The subclass creates the instance, which may have no keys of its own. The keys are
			// copied here into a new array, so the clone never shares the array with this
			// instance.
			var result = CloneKeyParameter();
			var keys = new List<KeyParameterValueKey>();
			foreach (var key in this.Keys)
				keys.Add(new KeyParameterValueKey(key.Number, key.Text));
			result.Keys = keys.ToArray();
			return result;
		}
	}
}
