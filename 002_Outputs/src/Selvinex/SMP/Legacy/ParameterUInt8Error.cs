using System;
using System.Collections.Generic;

namespace Selvinex.SMP.Legacy
{
	/// <summary>
	/// Konkreter Konfigurationsparameter der den UINT8 ErrorCode darstellen kann und diesen auch als eine Combobox angezeigt.
	/// </summary>
	internal class ParameterUInt8Error : KeyParameter
	{
		#region Constructor

		/// <summary>
		/// Initialisiert ein Objekt der Klasse ParameterUInt8Error.
		/// </summary>
		/// <param name="code">ADI-Parameter-Code der von diesem Objekt repraesentiert wird.</param>
		/// <param name="read">ADI-Lese-Zugriff.</param>
		/// <param name="write">ADI-Schreib-Zugriff.</param>
		/// <param name="group">Gruppenzugehörigkeit in der Listbox.</param>
		public ParameterUInt8Error(SmpAdiParamCode code, SmpUserType read, SmpUserType write, Enum group)
			: base(SmpDataType.DT_UINT8, code, read, write, group, new Enum[0])
		{
			// The base gets an empty key list. The error keys are assigned only after the base
			// constructor returns, so it never sees them.
			var keys = new List<KeyParameterValueKey>();
			// One key per SmpErrorCode member, with the numeric value as key and the member name
			// as label. Adding a member to the enum adds a key.
			foreach (SmpErrorCode error in Enum.GetValues(typeof(SmpErrorCode)))
				{ keys.Add(new KeyParameterValueKey(Convert.ToDecimal(error), error.ToString())); }
			Keys = keys.ToArray();
		}

		#endregion

		#region Core.ConfigurationParameter

		protected override Int32 Length
		{
			get
			{
				// The error code occupies exactly one byte.
				return 1;
			}
		}

		public override String Storage
		{
			get
			{
				// Stored as the decimal number, not the enum name: code 3 is stored as "3".
				return Number.ToString();
			}
		}

		#endregion

		#region INumericValue


		/// <summary>
		/// Numerisch ausgedrückter Wert des Parameters.
		/// </summary>
		public override Decimal Number
		{
			get
			{
				// Throws if Data is null or empty.
				return this.Data[0];
			}
			set
			{
				// Rounds to the nearest integer and throws outside 0...255. Data is written
				// directly, so a value with no matching SmpErrorCode key is still stored.
				this.Data = new[] { Convert.ToByte(value) };
			}
		}

		#endregion

		/// <summary>
		/// Erstellt eine Kopie des Configuration Parameters.
		/// </summary>
		/// <returns>Kopie des Parameters.</returns>
		protected override KeyParameter CloneKeyParameter()
		{
			// The constructor rebuilds Keys from SmpErrorCode, so the clone gets its own key
			// array.
			return new ParameterUInt8Error(this.Code,
			                               this.Read,
			                               this.Write,
			                               this.Group);
		}
	}
}
