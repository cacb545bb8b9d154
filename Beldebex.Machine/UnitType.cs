/*
 * Lists unit kinds, implicitly numbered from Temperature 0 to Voltage 5.
 */
namespace Beldebex.Machine
{
    public enum UnitType
    {
        Temperature,
        Hour,
        Minute,
        Second,
        Percent,
        Voltage,
    }
}
