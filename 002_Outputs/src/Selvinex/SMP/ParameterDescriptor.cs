/*
 * Holds the metadata for one parameter code: labels, data type, read and write user levels, group,
 * numeric bounds, display and unit formats, behaviour flags, enumerated values and irrelevance
 * conditions. The full constructor copies each argument into a property whose setter is private,
 * so values are fixed after construction, and the short constructor forwards to it with defaults.
 * Name chooses a label by language, while CodeAsHex and ToString give a text form built from the
 * code.
 */
using System;

namespace Selvinex.SMP
{
    public class ParameterDescriptor
    {
        public ParameterDescriptor(SmpAdiParamCode code, string nickname, string english, string german, SmpDataType type, SmpUserType read, SmpUserType write, SmpParamGroup group, double lowerBoundary, double upperBoundary, SmpParamDisplayFormat format, SmpParamRuntimeType runtime, SmpParamUnitFormat floatingUnit, SmpParamUnitFormat integerUnit, bool isGearDependent, SmpParamBlacklist blacklist, bool isReset, bool isReadOnlyFlash, bool isReadOnlyOtp, bool isExternal, Selvinex.Common.NamedValue<double>[] values, Selvinex.Common.NumericalCondition[] irrelevancies)
        {
            Code = code;
            Nickname = nickname;
            English = english;
            German = german;
            Type = type;
            Read = read;
            Write = write;
            Group = group;
            Minimum = lowerBoundary;
            Maximum = upperBoundary;
            Format = format;
            Runtime = runtime;
            Floating = floatingUnit;
            Integer = integerUnit;
            Gear = isGearDependent;
            Blacklist = blacklist;
            // Several flags are stored under different names than their parameters: isReset goes
            // to Reboot, isReadOnlyFlash to Powerless, isReadOnlyOtp to Profibus and isExternal to
            // Common.
            Reboot = isReset;
            Powerless = isReadOnlyFlash;
            Profibus = isReadOnlyOtp;
            Common = isExternal;
            Enumeration = values;
            Irrelevance = irrelevancies;
        }

        /// <summary>
        /// Nickname becomes the enum member's name and both labels are empty, so Name falls back to
        /// Nickname. The bounds span the whole double range, and the value and condition arrays are
        /// empty rather than null.
        /// </summary>
        public ParameterDescriptor(SmpAdiParamCode code, SmpDataType type)
            : this(code, code.ToString(), string.Empty, string.Empty, type, SmpUserType.USER_DEFAULT, SmpUserType.USER_DEFAULT, default(SmpParamGroup), double.MinValue, double.MaxValue, default(SmpParamDisplayFormat), default(SmpParamRuntimeType), SmpParamUnitFormat.None, SmpParamUnitFormat.None, false, default(SmpParamBlacklist), false, false, false, false, new Selvinex.Common.NamedValue<double>[0], new Selvinex.Common.NumericalCondition[0])
        {
        }

        public SmpAdiParamCode Code { get; private set; }
        public string Nickname { get; private set; }
        public string English { get; private set; }
        public string German { get; private set; }

        public SmpDataType Type { get; private set; }
        public SmpUserType Read { get; private set; }
        public SmpUserType Write { get; private set; }
        public SmpParamGroup Group { get; private set; }
        public double Minimum { get; private set; }
        public double Maximum { get; private set; }
        public SmpParamDisplayFormat Format { get; private set; }
        public SmpParamRuntimeType Runtime { get; private set; }

        public SmpParamUnitFormat Floating { get; private set; }
        public SmpParamUnitFormat Integer { get; private set; }

        public bool Gear { get; private set; }
        public SmpParamBlacklist Blacklist { get; private set; }
        public bool Powerless { get; private set; }
        public bool Reboot { get; private set; }
        public bool Profibus { get; private set; }
        public bool Common { get; private set; }

        public Selvinex.Common.NamedValue< double>[] Enumeration { get; private set; }
        public Selvinex.Common.NumericalCondition[] Irrelevance { get; private set; }

        /// <summary>
        /// The code is cast to ushort and padded to four uppercase hex digits, so a code of 26
        /// gives "0x001A".
        /// </summary>
        public string CodeAsHex { get { return string.Format("0x{0:X4}", (ushort)Code); } }

        public string Name { get {
            // A null, empty or whitespace-only label in the chosen language makes Name return
            // Nickname instead.
            var localized = Selvinex.Common.Localizer.IsGerman ? German : English;
            if (!string.IsNullOrWhiteSpace(localized)) {
                return localized;
            }
            return Nickname;
        } }

        public override string ToString()
        {
            // Uses Nickname rather than Name, so this text does not change with the language
            // setting.
            return Selvinex.Common.Strings.WordSequence(CodeAsHex, Nickname);
        }
    }
}
