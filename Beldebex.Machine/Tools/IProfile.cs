/*
 * Declares a realtime profile source: its names, plus nodes read asynchronously as an int-to-int
 * dictionary.
 */
using Beldebex.Machine.Settings;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Beldebex.Machine.Tools
{
    public interface IProfile
    {
        List<string> GetRealtimeProfileNames();
        Task<Dictionary<int, int>> ReadRealtimeProfileNodesAsync();
    }
}
