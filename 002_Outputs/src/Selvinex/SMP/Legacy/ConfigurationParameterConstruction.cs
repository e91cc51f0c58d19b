using System;

namespace Selvinex.SMP.Legacy
{
	abstract internal partial class ConfigurationParameter
	{
		/// <summary>
		/// Creates a parameter without value.
		/// </summary>
		/// <param name="type">The data type.</param>
		/// <param name="code">The numeric code.</param>
		/// <param name="read">The read access.</param>
		/// <param name="write">The write access.</param>
		/// <param name="group">The group it belongs to.</param>
		protected ConfigurationParameter(SmpDataType type, SmpAdiParamCode code, SmpUserType read, SmpUserType write, Enum group)
		{
			// Only metadata is set here; the value is stored later through the value properties.
			Type = type;
			Code = code;
			Read = read;
			Write = write;
			Group = group;
		}
	}

	internal partial class ParameterAsciiString
	{
		public ParameterAsciiString(SmpAdiParamCode code, SmpUserType read, SmpUserType write, Enum group)
			: base(SmpDataType.DT_STRING, code, read, write, group) { }
	}

	internal partial class ParameterBinary
	{
		public ParameterBinary(SmpAdiParamCode code, SmpUserType read, SmpUserType write, Enum group)
			: base(SmpDataType.DT_BINARY, code, read, write, group) { }
	}

	internal partial class ParameterBoolean
	{
		/// <summary>
		/// The allowed items are fixed to No followed by Yes, in that order.
		/// </summary>
		public ParameterBoolean(SmpAdiParamCode code, SmpUserType read, SmpUserType write, Enum group)
			: base(SmpDataType.DT_BOOL, code, read, write, group, new Enum[] { ParameterBooleanValueCode.No, ParameterBooleanValueCode.Yes }) { }
	}

	internal partial class ParameterEnumeration
	{
		/// <param name="items">The values the parameter can take.</param>
		public ParameterEnumeration(SmpAdiParamCode code, SmpUserType read, SmpUserType write, Enum group, params Enum[] items)
			: base(SmpDataType.DT_ENUM, code, read, write, group, items) { }
	}

	internal partial class ParameterFloat32
	{
		/// <summary>
		/// Creates a parameter shown with all its decimals.
		/// </summary>
		public ParameterFloat32(SmpAdiParamCode code, SmpUserType read, SmpUserType write, Enum group)
			: this(code, read, write, group, -1) { }

		/// <param name="decimals">Number of displayed decimals.</param>
		public ParameterFloat32(SmpAdiParamCode code, SmpUserType read, SmpUserType write, Enum group, int decimals)
			: base(SmpDataType.DT_FLOAT, code, read, write, group)
		{
			// A value of -1, as passed by the shorter constructor, means the value is shown with
			// all its decimals.
			Decimals = decimals;
		}
	}

	internal partial class ParameterInt16
	{
		public ParameterInt16(SmpAdiParamCode code, SmpUserType read, SmpUserType write, Enum group)
			: base(SmpDataType.DT_INT16, code, read, write, group) { }
	}

	internal partial class ParameterUInt8
	{
		public ParameterUInt8(SmpAdiParamCode code, SmpUserType read, SmpUserType write, Enum group)
			: base(SmpDataType.DT_UINT8, code, read, write, group) { }
	}

	internal partial class ParameterUInt8Hex
	{
		public ParameterUInt8Hex(SmpAdiParamCode code, SmpUserType read, SmpUserType write, Enum group)
			: base(code, read, write, group) { }
	}

	internal partial class ParameterUInt16
	{
		public ParameterUInt16(SmpAdiParamCode code, SmpUserType read, SmpUserType write, Enum group)
			: base(SmpDataType.DT_UINT16, code, read, write, group) { }
	}

	internal partial class ParameterUInt16Hex
	{
		public ParameterUInt16Hex(SmpAdiParamCode code, SmpUserType read, SmpUserType write, Enum group)
			: base(code, read, write, group) { }
	}

	internal partial class ParameterUInt16Version
	{
		public ParameterUInt16Version(SmpAdiParamCode code, SmpUserType read, SmpUserType write, Enum group)
			: base(code, read, write, group) { }
	}

	internal partial class ParameterUInt32
	{
		public ParameterUInt32(SmpAdiParamCode code, SmpUserType read, SmpUserType write, Enum group)
			: base(SmpDataType.DT_UINT32, code, read, write, group) { }
	}

	internal partial class ParameterUInt32Date
	{
		/// <summary>
		/// Date parameters take DT_UINT32 from ParameterUInt32 and differ only in how they read the
		/// four bytes.
		/// </summary>
		public ParameterUInt32Date(SmpAdiParamCode code, SmpUserType read, SmpUserType write, Enum group)
			: base(code, read, write, group) { }
	}

	internal partial class ParameterUInt32Time
	{
		/// <summary>
		/// Time parameters also take DT_UINT32 from ParameterUInt32, with the hours, minutes and
		/// seconds held in bytes 1 to 3.
		/// </summary>
		public ParameterUInt32Time(SmpAdiParamCode code, SmpUserType read, SmpUserType write, Enum group)
			: base(code, read, write, group) { }
	}

	internal partial class ParameterUInt64
	{
		public ParameterUInt64(SmpAdiParamCode code, SmpUserType read, SmpUserType write, Enum group)
			: base(SmpDataType.DT_UINT64, code, read, write, group) { }
	}

	internal partial class ParameterUInt64Hex
	{
		public ParameterUInt64Hex(SmpAdiParamCode code, SmpUserType read, SmpUserType write, Enum group)
			: base(code, read, write, group) { }
	}

	internal partial class ParameterUInt64Mac
	{
		public ParameterUInt64Mac(SmpAdiParamCode code, SmpUserType read, SmpUserType write, Enum group)
			: base(code, read, write, group) { }
	}
}
