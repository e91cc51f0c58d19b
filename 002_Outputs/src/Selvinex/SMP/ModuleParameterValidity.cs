/*
 * Result of checking a module parameter; Ok is the default value 0.
 */
namespace Selvinex.SMP
{
    public enum ModuleParameterValidity
    {
        Ok,
        NoData,
        WrongLength,
        InvalidValue,
        OutOfRange
    }
}
