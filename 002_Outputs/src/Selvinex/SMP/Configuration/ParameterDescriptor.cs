/*
 * Holds the static description of one parameter as read from the parameter database: its code,
 * names, data type, access levels, limits, display and unit formats, flags, enumerated values and
 * irrelevance conditions. The values can be set only inside the class, and the derived properties
 * compute their text on each read.
 */
using System;
using System.Text.RegularExpressions;
using Selvinex.Common;

namespace Selvinex.SMP.Configuration
{
	/// <summary>
	/// Statische Beschreibung eines Parameters anhand des Inhalts der Parameterdatenbasis.
	/// </summary>
	class ParameterDescriptor
	{
		public SmpAdiParamCode       Code        { get; private set; }
		/// <summary>
		/// Formats the code as four uppercase hex digits after a cast to UInt16, so a code of 26
		/// reads "0x001A".
		/// </summary>
		public string                CodeAsHex   { get { return string.Format("0x{0:X4}", ((UInt16)this.Code)); } }
		public string                Nickname    { get; private set; }
		public string                English     { get; private set; }
		public string                German      { get; private set; }
		/// <summary>
		/// Takes the German or English text depending on Localizer.IsGerman and falls back to
		/// Nickname when that text is null, empty or whitespace only.
		/// </summary>
		public string                Name        { get { string name = Localizer.IsGerman ? this.German : this.English; return string.IsNullOrWhiteSpace(name) ? this.Nickname : name; } }
		public SmpDataType           Type        { get; private set; }
		public SmpUserType           Read        { get; private set; }
		public SmpUserType           Write       { get; private set; }
		public SmpParamGroup         Group       { get; private set; }
		public double                Minimum     { get; private set; }
		public double                Maximum     { get; private set; }
		public SmpParamDisplayFormat Format      { get; private set; }
		public SmpParamRuntimeType   Runtime     { get; private set; }
		public SmpParamUnitFormat    Floating    { get; private set; }
		public SmpParamUnitFormat    Integer     { get; private set; }
		public bool                  Gear        { get; private set; }
		public SmpParamBlacklist     Blacklist   { get; private set; }
		public bool                  Powerless   { get; private set; }
		public bool                  Reboot      { get; private set; }
		public bool                  Profibus    { get; private set; }
		public bool                  Common      { get; private set; }
		public NamedValue<double>[]  Enumeration { get; private set; }
		public NumericalCondition[]  Irrelevance { get; private set; }

		public override string ToString()
		{
			return Strings.WordSequence(this.CodeAsHex, this.Nickname);
		}
	}
}
