/*
 * Event data that carries the RefreshState given to its constructor, readable through State.
 */
using System;

namespace Beldebex.Machine
{
    public class DeviceRefreshingEventArgs : EventArgs
    {
        public RefreshState State { get; }

        public DeviceRefreshingEventArgs(RefreshState state)
        {
            State = state;
        }
    }
}
