/*
 * Declares a yes/no code fixed at 0 and 1, and an interface with a settable decimal Number.
 */
namespace Selvinex.SMP.Legacy
{
    internal enum ParameterBooleanValueCode 
    { 
        No = 0, 
        Yes = 1 
    }

    internal interface INumericValue
    {
        decimal Number { get; set; }
    }
}
