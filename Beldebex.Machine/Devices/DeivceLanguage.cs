/*
 * Numbers the two device languages; Count equals how many there are.
 */
namespace Beldebex.Machine.Devices
{
    public enum DeivceLanguage
    {
        Chinese = 0,
        English = 1,
        Count = 2
    }
}
