/*
 * Names device error codes; apart from None (0xff), the values equal ErrorValue's E-number keys.
 */
namespace Beldebex.Machine
{
    public enum ErrorCode
    {
        None = 0xff,
        HandlerRemoved = 0x00,
        HeaterOpenCircuit = 0x01,
        SensorOpenCircuit = 0x02,
        NoAcCrossZeor = 0x03,
        OCP = 0x05,
        OTP = 0x08,
        PartDiscriminateException = 0x09,
        HeatSwitchInvalid = 0x0a,
    }
}
