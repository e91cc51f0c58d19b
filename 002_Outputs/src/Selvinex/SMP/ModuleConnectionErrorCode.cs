/*
 * Why a module connection failed, from no response to a wrong user or password.
 */
namespace Selvinex.SMP
{
    internal enum ModuleConnectionErrorCode
    {
        NoResponse,
        ErrorResponse,
        WrongLength,
        WrongCode,
        WrongUser,
        WrongPassword
    }
}
