/*
 * Orders configuration parameters for writing: codes in the leading list come first in list order,
 * the one trailing code comes last, and all other codes fall between, ordered by code value.
 * Sorting a parameter collection with this comparer gives that write sequence.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports ;
using Selvinex.Common;
using Selvinex.Common.Primitives;
using Selvinex.SMP.Parametrization.Schemes;


namespace Selvinex.SMP.Parametrization
{
	internal class RobustConfigurationWritingOrder : IComparer<ConfigurationParameter>
	{
		/// <summary>
		/// Position in this array is the write rank, so index 0 is written first.
		/// </summary>
		static readonly SmpAdiParamCode[] writingFirst = new SmpAdiParamCode[] {
			SmpAdiParamCode.User,
			SmpAdiParamCode.UnitSystem,
			SmpAdiParamCode.Ratio0,
			SmpAdiParamCode.Ratio1,
			SmpAdiParamCode.PosSystemMount,
			SmpAdiParamCode.LastError19,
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
			SmpAdiParamCode.MaxTempBoard1,
			SmpAdiParamCode.MinTempBoard1,
			SmpAdiParamCode.MaxTempMotor,
			SmpAdiParamCode.MinTempMotor,
			SmpAdiParamCode.MaxTempBoard2,
			SmpAdiParamCode.MinTempBoard2,
			SmpAdiParamCode.MaxMeasureDiff,
			SmpAdiParamCode.ADCoffsetPhase_A,
			SmpAdiParamCode.ADCoffsetPhase_B,
			SmpAdiParamCode.ADCoffsetPhase_C,
		};
		static readonly SmpAdiParamCode[] writingLast = new SmpAdiParamCode[] {
			SmpAdiParamCode.SmpCmdSend,
		};
		/// <summary>
		/// Equal codes return 0 from whichever branch applies.
		/// </summary>
		public int Compare(ConfigurationParameter parameter1, ConfigurationParameter parameter2)
		{
			// FindIndex gives -1 for codes not listed, and the tests below rely on that.
			int index1First = Array.FindIndex(writingFirst, i => i == parameter1.Code);
			int index2First = Array.FindIndex(writingFirst, i => i == parameter2.Code);
			int index1Last = Array.FindIndex(writingLast, i => i == parameter1.Code);
			int index2Last = Array.FindIndex(writingLast, i => i == parameter2.Code);

			if (index1First >= 0 && index2First >= 0)
				return index1First.CompareTo(index2First);
			if (index1Last >= 0 && index2Last >= 0)
				return index1Last.CompareTo(index2Last);
			// Reached only when both codes are not in the same list, so the first code being in
			// the leading list or the second being in the trailing list decides. For example,
			// Ratio0 against an unlisted code returns -1.
			if (index1First >= 0 || index2Last >= 0)
				return -1;
			// For example, SmpCmdSend against an unlisted code returns 1, which places it after.
			if (index2First >= 0 || index1Last >= 0)
				return 1;

			return parameter1.Code.CompareTo(parameter2.Code);
		}
	}
}
