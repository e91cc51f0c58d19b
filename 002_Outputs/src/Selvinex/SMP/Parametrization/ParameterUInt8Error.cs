/*
 * Makes a one-byte key parameter whose keys are built from the SmpErrorCode enum. Each member's
 * numeric value is paired with its name, so a stored byte can be shown by name.
 */
using System;
using System.Collections.Generic;

namespace Selvinex.SMP.Parametrization
{
	internal class ParameterUInt8Error : KeyParameter
	{
		public ParameterUInt8Error(SmpAdiParamCode code, SmpUserType read, SmpUserType write, Enum group)
			: base(SmpDataType.DT_UINT8, code, read, write, group)
		{
			var keys = new List<KeyParameterValueKey>();
			// Enum.GetValues gives each member in turn. Convert.ToDecimal turns it into its
			// numeric value, and ToString gives its name.
			foreach (var error in Enum.GetValues(typeof(SmpErrorCode)))
				keys.Add(new KeyParameterValueKey(Convert.ToDecimal(error), error.ToString()));

			Keys = keys.ToArray();
		}

		protected override int Length { get { return 1; } }

		/// <summary>
		/// The stored form is the plain decimal number, so 3 is stored as "3".
		/// </summary>
		public override string Storage { get { return Number.ToString(); } }

		/// <summary>
		/// Reads only Data[0]. Setting writes a new one-byte array, and values outside 0–255 throw.
		/// </summary>
		public override decimal Number { get { return Data[0]; } set { Data = new byte[1] { Convert.ToByte(value) }; } }

		protected override KeyParameter CloneKeyParameter()
		{
			return new ParameterUInt8Error(Code, Read, Write, Group);
		}
	}
}
