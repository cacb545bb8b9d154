// Stand-in for the NuGet package Microsoft.Bcl.Async, which no registry here serves: TaskEx hands
// on to the framework's Task, and the namespace Microsoft.Runtime.CompilerServices exists for the
// files that import it.
using System.Threading;

namespace System.Threading.Tasks
{
    public static class TaskEx
    {
        public static Task Run(Action action) => Task.Run(action);

        public static Task Run(Action action, CancellationToken cancellationToken) => Task.Run(action, cancellationToken);

        public static Task Delay(int millisecondsDelay) => Task.Delay(millisecondsDelay);

        public static Task Delay(int millisecondsDelay, CancellationToken cancellationToken) => Task.Delay(millisecondsDelay, cancellationToken);
    }
}

namespace Microsoft.Runtime.CompilerServices
{
    internal static class NamespaceMarker
    {
    }
}
