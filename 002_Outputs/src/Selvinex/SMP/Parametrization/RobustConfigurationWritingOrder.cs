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
		public int Compare(ConfigurationParameter parameter1, ConfigurationParameter parameter2)
		{
			int index1 = Array.FindIndex(writingFirst, i => i == parameter1.Code);
			int index2 = Array.FindIndex(writingFirst, i => i == parameter2.Code);
			int index3 = Array.FindIndex(writingLast, i => i == parameter1.Code);
			int index4 = Array.FindIndex(writingLast, i => i == parameter2.Code);

			if (index1 >= 0 && index2 >= 0)
				return index1.CompareTo(index2);
			if (index3 >= 0 && index4 >= 0)
				return index3.CompareTo(index4);
			if (index1 >= 0 || index4 >= 0)
				return -1;
			if (index2 >= 0 || index3 >= 0)
				return 1;

			return ((System.Enum)parameter1.Code).CompareTo(parameter2.Code);
		}
	}
}
