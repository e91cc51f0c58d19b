using System;
using System.Collections.Generic;

namespace Selvinex.SMP.Legacy
{
	/// <summary>
	/// Sorts configuration parameters to ensure a robust write order.
	/// </summary>
	/// <remarks>
	/// Robust in this context means that values are written in an order that reduces the risk of a parameter combination
	/// that is caracterised by min/max values being temporarily invalid.
	/// </remarks>
	internal class RobustConfigurationWritingOrder: IComparer<ConfigurationParameter>
	{
		/// <summary>
		/// The array index is the write rank, so reordering these entries changes the sequence in
		/// which the device receives the parameters.
		/// </summary>
		private static readonly SmpAdiParamCode[]
			writingFirst = new SmpAdiParamCode[]                         // Write these values first if they are involved,
			{                                                            // in the same order as they are listed.
				SmpAdiParamCode.User,
				SmpAdiParamCode.UnitSystem,
				SmpAdiParamCode.Ratio0,
				SmpAdiParamCode.Ratio1,
				SmpAdiParamCode.PosSystemMount,
				SmpAdiParamCode.LastError19,                             // This parameter allows software resets, which is why they have to be written before software reset can be invoked.
				SmpAdiParamCode.LastError0,
				SmpAdiParamCode.MaxMeasureCurrent,
				SmpAdiParamCode.MaxCur,
				SmpAdiParamCode.NomCur,
				SmpAdiParamCode.MotorMaxVolt,
				SmpAdiParamCode.MotorMinVolt,
				SmpAdiParamCode.LogicMaxVolt,
				SmpAdiParamCode.LogicMinVolt,
				SmpAdiParamCode.MaxPosition,
				SmpAdiParamCode.MinPosition,
				SmpAdiParamCode.MaxTempMain,
				SmpAdiParamCode.MinTempMain,
				SmpAdiParamCode.MaxTempMotor,
				SmpAdiParamCode.MinTempMotor,
				SmpAdiParamCode.MaxTempOptionConnect,
				SmpAdiParamCode.MinTempOptionConnect,
				SmpAdiParamCode.MaxMeasureDiff,
				SmpAdiParamCode.ADCoffsetPhase_A,
				SmpAdiParamCode.ADCoffsetPhase_B,
				SmpAdiParamCode.ADCoffsetPhase_C
			},
			writingLast = new SmpAdiParamCode[]                          // Write these values last if they are involved,
			{                                                            // in the same order as they are listed.
				SmpAdiParamCode.SmpCmdSend
			};
		/// <summary>
		/// Negative means parameter1 is written before parameter2. The resulting sequence is the
		/// first-list codes by list position, then unlisted codes by enum value, then last-list
		/// codes by list position.
		/// </summary>
		public int Compare(ConfigurationParameter parameter1, ConfigurationParameter parameter2)
		{
			// These are local predicates for Array.FindIndex, which yields -1 when a code is
			// absent from a list.
			Boolean IsCodeOfParameter1(SmpAdiParamCode i) => i == parameter1.Code;
			Boolean IsCodeOfParameter2(SmpAdiParamCode i) => i == parameter2.Code;

			// Get the ordinal positions of the parameters, if they exist.
			Int32 index1First = Array.FindIndex(writingFirst, IsCodeOfParameter1),
			      index2First = Array.FindIndex(writingFirst, IsCodeOfParameter2),
			      index1Last = Array.FindIndex(writingLast, IsCodeOfParameter1),
			      index2Last = Array.FindIndex(writingLast, IsCodeOfParameter2);

			// If both parameters need to be written first, sort them accordingly.
			if(index1First >= 0 && index2First >= 0) return index1First.CompareTo(index2First);

			// If both parameters need to be written last, sort them accordingly.
			if(index1Last >= 0 && index2Last >= 0) return index1Last.CompareTo(index2Last);

			// Otherwise, parameters that have to be written first shall be the first.
			if(index1First >= 0 || index2Last >= 0) return -1;
			// This mirrors the previous rule. SmpCmdSend compared with any other code gives 1.
			if(index2First >= 0 || index1Last >= 0) return 1;

			// Finally, sort by their ordinal numbers as enumerated in the SMP specification.
			return parameter1.Code.CompareTo(parameter2.Code);
		}
	}
}
