/*
 * Numeric comparison operators, numbered 0 to 5, with Equal as the default.
 */
namespace Selvinex.Common
{
	public enum NumericalConditionComparisonType
	{
		Equal          = 0,
		NotEqual       = 1,
		Less           = 2,
		LessOrEqual    = 3,
		Greater        = 4,
		GreaterOrEqual = 5
	}
}
