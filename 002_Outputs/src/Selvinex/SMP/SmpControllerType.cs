/*
 * Controller structures, implicitly numbered 0 to 4; inserting a member renumbers later ones.
 */
namespace Selvinex.SMP
{
    internal enum SmpControllerType
    {
        CONTROLLER_CURRENT_SPEED,
        CONTROLLER_CASCADE,
        CONTROLLER_SPEED_CUR_LIMIT,
        CONTROLLER_SPEED_PWM_LIMIT,
        CONTROLLER_POS_CASCADE
    }
}
