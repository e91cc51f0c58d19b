using System;

namespace Selvinex.SMP.Legacy
{
	/// <summary>
	/// A configuration option with only two possible values.
	/// </summary>
	internal partial class ParameterBoolean : KeyParameter
	{
		/// <summary>
		/// Gets or sets the value.
		/// </summary>
		public bool Value
		{
			// Only byte 0 is read, and any non-zero byte means true. GetBytes(bool) writes exactly
			// one byte, matching Length.
			get { return (BitConverter.ToBoolean(Data, 0)); }
			set { Data = BitConverter.GetBytes(value); }
		}

		protected override int Length
		{
			get { return (1); }
		}

		public override string Storage
		{
			// Stored as "true" or "false". bool.Parse accepts either case on load.
			get { return (Value.ToString().ToLower()); }
			set { Value = bool.Parse(value); }
		}

		/// <summary>
		/// Gets and sets the numeric value.
		/// </summary>
		public override decimal Number
		{
			get { return (Convert.ToDecimal(Value)); }
			// Any non-zero number becomes true, so setting 5 reads back as 1.
			set { Value = Convert.ToBoolean(value); }
		}

		protected override KeyParameter CloneKeyParameter()
		{
			return new ParameterBoolean(Code, Read, Write, Group);
		}
	}
}
