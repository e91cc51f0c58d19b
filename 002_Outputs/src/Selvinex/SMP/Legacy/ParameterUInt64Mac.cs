/*
 * Shows an eight-byte unsigned parameter as a six-byte MAC address held in reverse order in
 * Data[2] to Data[7], with Data[0] and Data[1] left zero when it is set through Mac. Text reads
 * and writes that dashed form, while Storage keeps the full Value as sixteen hex digits.
 */
using System;
using System.Net.NetworkInformation;
using Selvinex.Common;

namespace Selvinex.SMP.Legacy
{
	/// <summary>
	/// Konkreter Konfigurationsparameter wie ein ParameterUInt64. Anzeige erfolgt als MAC-Adresse.
	/// </summary>
	internal partial class ParameterUInt64Mac : ParameterUInt64
	{
		#region Properties

		/// <summary>
		/// Mac-Adresse.
		/// </summary>
		public PhysicalAddress Mac
		{
			get
			{
				var physicalAddressBytes = new Byte[6];
				physicalAddressBytes[0] = this.Data[7];
				physicalAddressBytes[1] = this.Data[6];
				physicalAddressBytes[2] = this.Data[5];
				physicalAddressBytes[3] = this.Data[4];
				physicalAddressBytes[4] = this.Data[3];
				physicalAddressBytes[5] = this.Data[2];
				return new PhysicalAddress(physicalAddressBytes);
			}
			set
			{
				// Resetting Value first gives Data eight zero bytes to index into, since Data
				// could otherwise be null or shorter than eight. For 00-11-22-33-44-55 the loop
				// stores 0x55 in Data[2] and 0x00 in Data[7], so Storage prints 0011223344550000
				// on a little-endian machine.
				this.Value = 0L;
				for (Int32 i = 0; i < 6; i++)
				{
					this.Data[7 - i] = value.GetAddressBytes()[i];
				}
			}
		}

		#endregion

		#region Core.ConfigurationParameter

		public override String Text
		{
			get
			{
				return String.Format("{0:X02}-{1:X02}-{2:X02}-{3:X02}-{4:X02}-{5:X02}",
				                     this.Data[7],
				                     this.Data[6],
				                     this.Data[5],
				                     this.Data[4],
				                     this.Data[3],
				                     this.Data[2]);
			}
			set
			{
				this.Mac = PhysicalAddress.Parse(value.Replace("-", String.Empty));
			}
		}

		public override String Storage
		{
			get
			{
				return String.Format("{0:X16}", this.Value);
			}
			set
			{
				// Every "0x" in the string is removed before the hex parse.
				this.Value = UInt64.Parse(value.Replace("0x", String.Empty), System.Globalization.NumberStyles.HexNumber);
			}
		}

		#endregion

		/// <summary>
		/// Erstellt eine Kopie des Configuration Parameters.
		/// </summary>
		/// <returns>Kopie des Parameters.</returns>
		protected override ConfigurationParameter CloneConfigurationParameter()
		{
			return new ParameterUInt64Mac(this.Code, this.Read,
			                              this.Write, this.Group);
		}
	}
}
