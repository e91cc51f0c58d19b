/*
 * Maps the numeric value of the unit-system parameter to a unit type, gives localized unit labels
 * for range, velocity, acceleration and jerk values, and rescales other parameters when the unit
 * changes. A numeric write goes through SetNumericValue. When the old and new values both name
 * defined unit types and differ, it calls AdjustParameters before the value is stored.
 * AdjustParameters visits the valid DT_VAR32 parameters of the owning configuration. It converts
 * each value either by the ratio table or by a power-of-thousand prefix step, and it re-encodes
 * the value as a 32-bit integer or float, depending on whether the new unit type lies above
 * UNIT_INTERN.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Selvinex.Common;

namespace Selvinex.SMP.Configuration
{
	/// <summary>
	/// Stores the unit choice in the inherited NumericValue and reaches the other parameters
	/// through the inherited Configuration.
	/// </summary>
	class UnitSystem : ModuleParameter
	{
		public const SmpAdiParamCode PARAMETER_CODE = SmpAdiParamCode.UnitSystem;

		/// <summary>
		/// Scale factors indexed directly by the integer value of the unit type, with mm as the
		/// reference 1. A conversion multiplies by ratios[after] / ratios[before], so only the
		/// quotient of two entries matters. The order must match the unit type values, and a
		/// defined unit type whose value is 10 or more would make AdjustParameters throw
		/// IndexOutOfRangeException.
		/// </summary>
		private static readonly double[] ratios = new double[]
		{
			1,              // 0 -> mm
			0.001,          // 1 -> m
			0.03937,        // 2 -> inch
			2 * Math.PI,    // 3 -> rad
			   360,         // 4 -> degree
			1,              // 5 -> Umdrehungen
			1000,           // 6 -> micrometer
			1000 * 360000,  // 7 -> microdegree
			1000 * 39.37,   // 8 -> microinch
			  1000 * 360,   // 9 -> millidegree
		};

		/// <summary>
		/// The getter casts the double NumericValue to the enum, which truncates toward zero, so
		/// 4.7 reads as 4. The result may be a number with no named member.
		/// </summary>
		public SmpUnitType Type
		{
			get { return (SmpUnitType)this.NumericValue; }
			set { this.NumericValue = (int)value; }
		}

		/// <summary>
		/// The threshold is the same one that AdjustParameters uses to pick a descriptor's Integer
		/// format over its Floating format, and int encoding over float encoding.
		/// </summary>
		public bool IsInteger
		{
			// Obwohl es einen Sinn ergäbe, einen ungültigen Parameter generell als Integerformat anzunehmen, ziehen wir es doch vor,
			// ungültige Parameter nicht als gültigen Wert für die Listenausgabe zur Verfügung zu stellen. Wenn das nicht gültige
			// UnitSystem verwendet wird, muss die Initialisierung fehlgeschlagen, also im Modulkatalog gar nicht vorhanden gewesen sein.
			get { return this.IsValid && ((int)this.Type) > (int)SmpUnitType.UNIT_INTERN; }
		}

		/// <summary>
		/// Returns a localized length, angle or rotation label for each of the ten unit types. The
		/// next three properties use the same case list with per-second, per-second-squared and
		/// per-second-cubed labels.
		/// </summary>
		public string RangeUnit
		{
			get
			{
				switch (this.Type)
				{
					case SmpUnitType.UNIT_MM: return Localizer.GetString(SmpUnitCode.MilliMetre);
					case SmpUnitType.UNIT_M: return Localizer.GetString(SmpUnitCode.Metre);
					case SmpUnitType.UNIT_INCH: return Localizer.GetString(SmpUnitCode.Inch);
					case SmpUnitType.UNIT_RAD: return Localizer.GetString(SmpUnitCode.Rad);
					case SmpUnitType.UNIT_GRAD: return Localizer.GetString(SmpUnitCode.Degree);
					case SmpUnitType.UNIT_INTERN: return Localizer.GetString(SmpUnitCode.Rotation);
					case SmpUnitType.UNIT_MICRO_M_INTEGER: return Localizer.GetString(SmpUnitCode.MicroMetre);
					case SmpUnitType.UNIT_MICRO_GRAD_INTEGER: return Localizer.GetString(SmpUnitCode.MicroDegree);
					case SmpUnitType.UNIT_MICRO_INCH_INTEGER: return Localizer.GetString(SmpUnitCode.MicroInch);
					case SmpUnitType.UNIT_MILLI_GRAD_INTEGER: return Localizer.GetString(SmpUnitCode.MilliDegree);
				}
				// Any other Type throws instead of returning a fallback label, including a number
				// read from an invalid parameter.
				throw new NotSupportedException();
			}
		}

		public string VelocityUnit
		{
			get
			{
				switch (this.Type)
				{
					case SmpUnitType.UNIT_MM: return Localizer.GetString(SmpUnitCode.MilliMetrePerSecond);
					case SmpUnitType.UNIT_M: return Localizer.GetString(SmpUnitCode.MetrePerSecond);
					case SmpUnitType.UNIT_INCH: return Localizer.GetString(SmpUnitCode.InchPerSecond);
					case SmpUnitType.UNIT_RAD: return Localizer.GetString(SmpUnitCode.RadPerSecond);
					case SmpUnitType.UNIT_GRAD: return Localizer.GetString(SmpUnitCode.DegreePerSecond);
					case SmpUnitType.UNIT_INTERN: return Localizer.GetString(SmpUnitCode.RotationPerSecond);
					case SmpUnitType.UNIT_MICRO_M_INTEGER: return Localizer.GetString(SmpUnitCode.MicroMetrePerSecond);
					case SmpUnitType.UNIT_MICRO_GRAD_INTEGER: return Localizer.GetString(SmpUnitCode.MicroDegreePerSecond);
					case SmpUnitType.UNIT_MICRO_INCH_INTEGER: return Localizer.GetString(SmpUnitCode.MicroInchPerSecond);
					case SmpUnitType.UNIT_MILLI_GRAD_INTEGER: return Localizer.GetString(SmpUnitCode.MilliDegreePerSecond);
				}
				throw new NotSupportedException();
			}
		}

		public string AccelerationUnit
		{
			get
			{
				switch (this.Type)
				{
					case SmpUnitType.UNIT_MM: return Localizer.GetString(SmpUnitCode.MilliMetrePerSecond2);
					case SmpUnitType.UNIT_M: return Localizer.GetString(SmpUnitCode.MetrePerSecond2);
					case SmpUnitType.UNIT_INCH: return Localizer.GetString(SmpUnitCode.InchPerSecond2);
					case SmpUnitType.UNIT_RAD: return Localizer.GetString(SmpUnitCode.RadPerSecond2);
					case SmpUnitType.UNIT_GRAD: return Localizer.GetString(SmpUnitCode.DegreePerSecond2);
					case SmpUnitType.UNIT_INTERN: return Localizer.GetString(SmpUnitCode.RotationPerSecond2);
					case SmpUnitType.UNIT_MICRO_M_INTEGER: return Localizer.GetString(SmpUnitCode.MicroMetrePerSecond2);
					case SmpUnitType.UNIT_MICRO_GRAD_INTEGER: return Localizer.GetString(SmpUnitCode.MicroDegreePerSecond2);
					case SmpUnitType.UNIT_MICRO_INCH_INTEGER: return Localizer.GetString(SmpUnitCode.MicroInchPerSecond2);
					case SmpUnitType.UNIT_MILLI_GRAD_INTEGER: return Localizer.GetString(SmpUnitCode.MilliDegreePerSecond2);
				}
				throw new NotSupportedException();
			}
		}

		/// <summary>
		/// This is the last of four parallel switches. A unit type added to the enum needs a case
		/// in all four and an entry in ratios, or these getters throw for it.
		/// </summary>
		public string JerkUnit
		{
			get
			{
				switch (this.Type)
				{
					case SmpUnitType.UNIT_MM: return Localizer.GetString(SmpUnitCode.MilliMetrePerSecond3);
					case SmpUnitType.UNIT_M: return Localizer.GetString(SmpUnitCode.MetrePerSecond3);
					case SmpUnitType.UNIT_INCH: return Localizer.GetString(SmpUnitCode.InchPerSecond3);
					case SmpUnitType.UNIT_RAD: return Localizer.GetString(SmpUnitCode.RadPerSecond3);
					case SmpUnitType.UNIT_GRAD: return Localizer.GetString(SmpUnitCode.DegreePerSecond3);
					case SmpUnitType.UNIT_INTERN: return Localizer.GetString(SmpUnitCode.RotationPerSecond3);
					case SmpUnitType.UNIT_MICRO_M_INTEGER: return Localizer.GetString(SmpUnitCode.MicroMetrePerSecond3);
					case SmpUnitType.UNIT_MICRO_GRAD_INTEGER: return Localizer.GetString(SmpUnitCode.MicroDegreePerSecond3);
					case SmpUnitType.UNIT_MICRO_INCH_INTEGER: return Localizer.GetString(SmpUnitCode.MicroInchPerSecond3);
					case SmpUnitType.UNIT_MILLI_GRAD_INTEGER: return Localizer.GetString(SmpUnitCode.MilliDegreePerSecond3);
				}
				throw new NotSupportedException();
			}
		}

		/// <summary>
		/// Intercepts each numeric write so that dependent parameters are converted before the new
		/// unit is stored.
		/// </summary>
		protected override void SetNumericValue(double value)
		{
			// Conversion runs only when this parameter is valid, the current and the new value
			// both name a defined unit type after truncation to int, and the value actually
			// differs. Rewriting the same unit, or writing from an invalid or undefined state,
			// stores the value without touching other parameters.
			if (this.IsValid && Enum.IsDefined(typeof(SmpUnitType), (SmpUnitType)(int)this.NumericValue) && Enum.IsDefined(typeof(SmpUnitType), (SmpUnitType)(int)value) && this.NumericValue != value)
				AdjustParameters((SmpUnitType)(int)this.NumericValue, (SmpUnitType)(int)value);
			// The store always follows the conversion. An exception thrown during conversion, such
			// as an Int32 overflow, therefore leaves the unit value unchanged.
			base.SetNumericValue(value);
		}

		/// <summary>
		/// Both arguments are defined unit types. Their integer values index ratios, and their
		/// comparison with UNIT_INTERN picks each descriptor's unit format and the encoding of the
		/// result.
		/// </summary>
		private void AdjustParameters(SmpUnitType before, SmpUnitType after)
		{
			// Collects the new data first and writes it only after the loop. No parameter changes
			// while the result of FindParameters is being enumerated, and a failed conversion
			// leaves every parameter as it was.
			var pending = new List<KeyValuePair<ModuleParameter, byte[]>>();
			// Only valid DT_VAR32 parameters are rewritten, and all others keep their data. Which
			// parameters come back, and in what order, is decided by FindParameters.
			foreach (ModuleParameter parameter in this.Configuration.FindParameters(p => p.Descriptor.Type == SmpDataType.DT_VAR32 && p.IsValid))
			{
				double value = parameter.NumericValue;
				// A descriptor can give different unit formats for floating and integer unit
				// systems. The same parameter can therefore change, say, from Second to
				// MilliSecond when the unit type crosses UNIT_INTERN, and the branches below match
				// those pairs.
				SmpParamUnitFormat formatBefore = ((int)before) > ((int)SmpUnitType.UNIT_INTERN) ? parameter.Descriptor.Integer : parameter.Descriptor.Floating;
				SmpParamUnitFormat formatAfter  = ((int)after ) > ((int)SmpUnitType.UNIT_INTERN) ? parameter.Descriptor.Integer : parameter.Descriptor.Floating;

				// Relative Einheiten mit größerer Maßeinheit
				if ((formatBefore == SmpParamUnitFormat.Range              && formatAfter == SmpParamUnitFormat.Range             ) ||
					(formatBefore == SmpParamUnitFormat.Velocity           && formatAfter == SmpParamUnitFormat.Velocity          ) ||
					(formatBefore == SmpParamUnitFormat.Acceleration       && formatAfter == SmpParamUnitFormat.Acceleration      ) ||
					(formatBefore == SmpParamUnitFormat.Jerk               && formatAfter == SmpParamUnitFormat.Jerk              ))
				{
					// Worked case: going from index 0 (mm, ratio 1) to index 1 (m, ratio 0.001), a
					// range of 1500 becomes 1500 * 0.001 / 1 = 1.5. Velocity, acceleration and
					// jerk use the same factor, because only their length or angle part changes.
					value *= ratios[(int)after] / ratios[(int)before];
				}
				// Relative Einheiten mit gleicher Maßeinheit
				else if ((formatBefore == SmpParamUnitFormat.Ampere                    && formatAfter == SmpParamUnitFormat.MilliAmpere                  ) ||
						 (formatBefore == SmpParamUnitFormat.MilliAmpere               && formatAfter == SmpParamUnitFormat.MicroAmpere                  ) ||
						 (formatBefore == SmpParamUnitFormat.Second                    && formatAfter == SmpParamUnitFormat.MilliSecond                  ) ||
						 (formatBefore == SmpParamUnitFormat.MilliSecond               && formatAfter == SmpParamUnitFormat.MicroSecond                  ) ||
						 (formatBefore == SmpParamUnitFormat.Volt                      && formatAfter == SmpParamUnitFormat.MilliVolt                    ) ||
						 (formatBefore == SmpParamUnitFormat.MilliVolt                 && formatAfter == SmpParamUnitFormat.MicroVolt                    ) ||
						 (formatBefore == SmpParamUnitFormat.Ohm                       && formatAfter == SmpParamUnitFormat.MilliOhm                     ) ||
						 (formatBefore == SmpParamUnitFormat.MilliOhm                  && formatAfter == SmpParamUnitFormat.MicroOhm                     ) ||
						 (formatBefore == SmpParamUnitFormat.Henry                     && formatAfter == SmpParamUnitFormat.MilliHenry                   ) ||
						 (formatBefore == SmpParamUnitFormat.MilliHenry                && formatAfter == SmpParamUnitFormat.MicroHenry                   ) ||
						 (formatBefore == SmpParamUnitFormat.NewtonMetrePerAmpere      && formatAfter == SmpParamUnitFormat.MilliNewtonMetrePerAmpere    ) ||
						 (formatBefore == SmpParamUnitFormat.MilliNewtonMetrePerAmpere && formatAfter == SmpParamUnitFormat.MicroNewtonMetrePerAmpere   ) ||
						 (formatBefore == SmpParamUnitFormat.KiloHertz                 && formatAfter == SmpParamUnitFormat.Hertz                        ) ||
						 (formatBefore == SmpParamUnitFormat.MegaHertz                 && formatAfter == SmpParamUnitFormat.KiloHertz                    ) ||
						 (formatBefore == SmpParamUnitFormat.KiloBaud                  && formatAfter == SmpParamUnitFormat.Baud                         ) ||
						 (formatBefore == SmpParamUnitFormat.MegaBaud                  && formatAfter == SmpParamUnitFormat.KiloBaud                     ) ||
						 (formatBefore == SmpParamUnitFormat.KiloBit                   && formatAfter == SmpParamUnitFormat.Bit                          ) ||
						 (formatBefore == SmpParamUnitFormat.MegaBit                   && formatAfter == SmpParamUnitFormat.KiloBit                      ) ||
						 (formatBefore == SmpParamUnitFormat.VoltPerAmpere             && formatAfter == SmpParamUnitFormat.MilliVoltPerAmpere           ) ||
						 (formatBefore == SmpParamUnitFormat.MilliVoltPerAmpere        && formatAfter == SmpParamUnitFormat.MicroVoltPerAmpere           ) ||
						 (formatBefore == SmpParamUnitFormat.NewtonMetreSecondPerRad   && formatAfter == SmpParamUnitFormat.MilliNewtonMetreSecondPerRad) ||
						 (formatBefore == SmpParamUnitFormat.MilliNewtonMetreSecondPerRad && formatAfter == SmpParamUnitFormat.MicroNewtonMetreSecondPerRad))
				{
					// One prefix step to a unit a thousand times smaller, so 2 Ampere becomes 2000
					// MilliAmpere. The Kilo and Mega pairs list the larger unit before, so 3
					// KiloHertz becomes 3000 Hertz.
					value *= 1000;
				}
				else if ((formatBefore == SmpParamUnitFormat.Ampere                  && formatAfter == SmpParamUnitFormat.MicroAmpere                ) ||
						 (formatBefore == SmpParamUnitFormat.Second                  && formatAfter == SmpParamUnitFormat.MicroSecond                ) ||
						 (formatBefore == SmpParamUnitFormat.Volt                    && formatAfter == SmpParamUnitFormat.MicroVolt                  ) ||
						 (formatBefore == SmpParamUnitFormat.Ohm                     && formatAfter == SmpParamUnitFormat.MicroOhm                   ) ||
						 (formatBefore == SmpParamUnitFormat.Henry                   && formatAfter == SmpParamUnitFormat.MicroHenry                 ) ||
						 (formatBefore == SmpParamUnitFormat.NewtonMetrePerAmpere    && formatAfter == SmpParamUnitFormat.MicroNewtonMetrePerAmpere  ) ||
						 (formatBefore == SmpParamUnitFormat.MegaHertz               && formatAfter == SmpParamUnitFormat.Hertz                      ) ||
						 (formatBefore == SmpParamUnitFormat.MegaBaud                && formatAfter == SmpParamUnitFormat.Baud                       ) ||
						 (formatBefore == SmpParamUnitFormat.MegaBit                 && formatAfter == SmpParamUnitFormat.Bit                        ) ||
						 (formatBefore == SmpParamUnitFormat.VoltPerAmpere           && formatAfter == SmpParamUnitFormat.MicroVoltPerAmpere         ) ||
						 (formatBefore == SmpParamUnitFormat.NewtonMetreSecondPerRad && formatAfter == SmpParamUnitFormat.MicroNewtonMetreSecondPerRad))
				{
					// Two prefix steps to a smaller unit, so 0.25 Second becomes 250000
					// MicroSecond.
					value *= 1000000;
				}
				else if ((formatAfter == SmpParamUnitFormat.Ampere                  && formatBefore == SmpParamUnitFormat.MilliAmpere                  ) ||
						 (formatAfter == SmpParamUnitFormat.MilliAmpere             && formatBefore == SmpParamUnitFormat.MicroAmpere                  ) ||
						 (formatAfter == SmpParamUnitFormat.Second                  && formatBefore == SmpParamUnitFormat.MilliSecond                  ) ||
						 (formatAfter == SmpParamUnitFormat.MilliSecond             && formatBefore == SmpParamUnitFormat.MicroSecond                  ) ||
						 (formatAfter == SmpParamUnitFormat.Volt                    && formatBefore == SmpParamUnitFormat.MilliVolt                    ) ||
						 (formatAfter == SmpParamUnitFormat.MilliVolt               && formatBefore == SmpParamUnitFormat.MicroVolt                    ) ||
						 (formatAfter == SmpParamUnitFormat.Ohm                     && formatBefore == SmpParamUnitFormat.MilliOhm                     ) ||
						 (formatAfter == SmpParamUnitFormat.MilliOhm                && formatBefore == SmpParamUnitFormat.MicroOhm                     ) ||
						 (formatAfter == SmpParamUnitFormat.Henry                   && formatBefore == SmpParamUnitFormat.MilliHenry                   ) ||
						 (formatAfter == SmpParamUnitFormat.MilliHenry              && formatBefore == SmpParamUnitFormat.MicroHenry                   ) ||
						 (formatAfter == SmpParamUnitFormat.NewtonMetrePerAmpere    && formatBefore == SmpParamUnitFormat.MilliNewtonMetrePerAmpere    ) ||
						 (formatAfter == SmpParamUnitFormat.MilliNewtonMetrePerAmpere && formatBefore == SmpParamUnitFormat.MicroNewtonMetrePerAmpere  ) ||
						 (formatAfter == SmpParamUnitFormat.KiloHertz               && formatBefore == SmpParamUnitFormat.Hertz                        ) ||
						 (formatAfter == SmpParamUnitFormat.MegaHertz               && formatBefore == SmpParamUnitFormat.KiloHertz                    ) ||
						 (formatAfter == SmpParamUnitFormat.KiloBaud                && formatBefore == SmpParamUnitFormat.Baud                         ) ||
						 (formatAfter == SmpParamUnitFormat.MegaBaud                && formatBefore == SmpParamUnitFormat.KiloBaud                     ) ||
						 (formatAfter == SmpParamUnitFormat.KiloBit                 && formatBefore == SmpParamUnitFormat.Bit                          ) ||
						 (formatAfter == SmpParamUnitFormat.MegaBit                 && formatBefore == SmpParamUnitFormat.KiloBit                      ) ||
						 (formatAfter == SmpParamUnitFormat.VoltPerAmpere           && formatBefore == SmpParamUnitFormat.MilliVoltPerAmpere           ) ||
						 (formatAfter == SmpParamUnitFormat.MilliVoltPerAmpere      && formatBefore == SmpParamUnitFormat.MicroVoltPerAmpere           ) ||
						 (formatAfter == SmpParamUnitFormat.NewtonMetreSecondPerRad && formatBefore == SmpParamUnitFormat.MilliNewtonMetreSecondPerRad) ||
						 (formatAfter == SmpParamUnitFormat.MilliNewtonMetreSecondPerRad && formatBefore == SmpParamUnitFormat.MicroNewtonMetreSecondPerRad))
				{
					// Mirror of the multiply-by-1000 list with before and after swapped, so 2000
					// MilliAmpere becomes 2 Ampere.
					value /= 1000;
				}
				else if ((formatAfter == SmpParamUnitFormat.Ampere                  && formatBefore == SmpParamUnitFormat.MicroAmpere                ) ||
						 (formatAfter == SmpParamUnitFormat.Second                  && formatBefore == SmpParamUnitFormat.MicroSecond                ) ||
						 (formatAfter == SmpParamUnitFormat.Volt                    && formatBefore == SmpParamUnitFormat.MicroVolt                  ) ||
						 (formatAfter == SmpParamUnitFormat.Ohm                     && formatBefore == SmpParamUnitFormat.MicroOhm                   ) ||
						 (formatAfter == SmpParamUnitFormat.Henry                   && formatBefore == SmpParamUnitFormat.MicroHenry                 ) ||
						 (formatAfter == SmpParamUnitFormat.NewtonMetrePerAmpere    && formatBefore == SmpParamUnitFormat.MicroNewtonMetrePerAmpere  ) ||
						 (formatAfter == SmpParamUnitFormat.MegaHertz               && formatBefore == SmpParamUnitFormat.Hertz                      ) ||
						 (formatAfter == SmpParamUnitFormat.MegaBaud                && formatBefore == SmpParamUnitFormat.Baud                       ) ||
						 (formatAfter == SmpParamUnitFormat.MegaBit                 && formatBefore == SmpParamUnitFormat.Bit                        ) ||
						 (formatAfter == SmpParamUnitFormat.VoltPerAmpere           && formatBefore == SmpParamUnitFormat.MicroVoltPerAmpere         ) ||
						 (formatAfter == SmpParamUnitFormat.NewtonMetreSecondPerRad && formatBefore == SmpParamUnitFormat.MicroNewtonMetreSecondPerRad))
				{
					// Mirror of the multiply-by-1000000 list, so 250000 MicroSecond becomes 0.25
					// Second.
					value /= 1000000;
				}
				// A pair that no branch matched, including two equal formats other than the four
				// motion formats, keeps its value but is still re-encoded for the new unit type.
				// Integer unit types go through Convert.ToInt32, which rounds to nearest with ties
				// to even (2.5 gives 2) and throws OverflowException outside the Int32 range.
				// Other unit types get a single-precision float. BitConverter returns four bytes
				// in the platform's byte order.
				pending.Add(new KeyValuePair<ModuleParameter, byte[]>(parameter, ((int)after) > ((int)SmpUnitType.UNIT_INTERN) ? BitConverter.GetBytes(Convert.ToInt32(value)) : BitConverter.GetBytes(Convert.ToSingle(value))));
			}

			// This loop runs only after every selected parameter has been converted and encoded
			// without error, and it assigns the bytes in the order FindParameters returned the
			// parameters.
			foreach (var item in pending)
				item.Key.Data = item.Value;
		}
	}
}
