/*
 * Motor kinds with implicit values MOTOR_DC = 0 through MOTOR_STEPPER = 4.
 */
namespace Selvinex.SMP
{
    internal enum SmpMotorType
    {
        MOTOR_DC,
        MOTOR_BLDC,
        MOTOR_PMSM,
        MOTOR_TORQUE,
        MOTOR_STEPPER
    }
}
