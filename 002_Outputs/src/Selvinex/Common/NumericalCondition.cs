/*
 * Pairs a reference object with a comparison and a list of numbers, and tests a given number
 * against them; Match succeeds when any listed value satisfies the comparison.
 */
using System;
using System.Linq;

namespace Selvinex.Common
{
	public class NumericalCondition
	{
		public NumericalCondition(Object reference, NumericalConditionComparisonType comparison, double[] values)
		{
			Reference = reference;
			Comparison = comparison;
			Values = values;
		}

		/// <summary>
		/// Holds the reference.
		/// </summary>
		public Object Reference
		{
			get;
			private set;
		}

		/// <summary>
		/// Holds the comparison method.
		/// </summary>
		public NumericalConditionComparisonType Comparison
		{
			get;
			private set;
		}

		/// <summary>
		/// Holds the array of values.
		/// </summary>
		public double[] Values
		{
			get;
			private set;
		}

		public override string ToString()
		{
			return Strings.WordSequence(this.Reference, this.Comparison, String.Join(" ", this.Values));
		}

		public bool Match(double value)
		{
			// NotEqual is handled here on its own: it passes only when the value equals none of
			// the Values, and an empty array passes.
			if (Comparison == NumericalConditionComparisonType.NotEqual)
				return !Array.Exists(Values, i => value == i);
			// For every other comparison, one satisfying element is enough: with Values {2, 5},
			// Less and value 3, 3 < 5 returns true. An empty array returns false.
			return Array.Exists(Values, i =>
			{
				if
				((Comparison == NumericalConditionComparisonType.Equal && value == i) ||
					(Comparison == NumericalConditionComparisonType.NotEqual && value != i) ||
					(Comparison == NumericalConditionComparisonType.Less && value < i) ||
					(Comparison == NumericalConditionComparisonType.LessOrEqual && value <= i) ||
					(Comparison == NumericalConditionComparisonType.Greater && value > i) ||
					(Comparison == NumericalConditionComparisonType.GreaterOrEqual && value >= i))
					return true;

				return false;
			});
		}
	}
}
