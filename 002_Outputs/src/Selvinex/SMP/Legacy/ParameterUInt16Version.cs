/*
 * Packs a version into one ushort as major*100+minor, so "1.23" becomes 123. Text displays it
 * through Smp.FormatVersion, and Storage keeps the plain decimal number.
 */
using System;

namespace Selvinex.SMP.Legacy
{
	/// <summary>
	/// A version number.
	/// </summary>
	internal partial class ParameterUInt16Version : ParameterUInt16
	{
		public override string Text
		{
			get { return (Smp.FormatVersion(Value)); }
			set
			{
				var version = System.Version.Parse(value);
				// Any build and revision parts are ignored. A minor of 100 or more carries into
				// the major, so "1.150" becomes 250.
				Value = Convert.ToUInt16(version.Major * 100 + version.Minor);
			}
		}

		public override string Storage
		{
			get { return (base.Text); }
			set { base.Text = value; }
		}

		protected override ConfigurationParameter CloneConfigurationParameter()
		{
			return new ParameterUInt16Version(Code, Read, Write, Group);
		}
	}
}
