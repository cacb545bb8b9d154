using System;

namespace Beldebex.Machine
{
    /// <summary>
    /// Event data holding a single RefreshState that is set once at construction and cannot change
    /// afterwards.
    /// </summary>
    public class DeviceRefreshingEventArgs
    : EventArgs
    {
        public RefreshState State { get; }

        public DeviceRefreshingEventArgs(RefreshState state)
        {
            this.State = state;
        }
    }
}
