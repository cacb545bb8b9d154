// Example: finds a soldering station on a serial port, picks the requester for its protocol
// generation, reads and prints the device's and the tools' settings, writes one setting, reads it
// back and saves the parameters.
// Usage: mono Example.exe PORT [BAUD] [NAME=VALUE] [v0_4|v0_3|old3150]
//   BAUD defaults to 9600.
//   NAME is a setting property of the first tool having it (else of the device), e.g. SetTemp=360.
//   Stations of protocol version 2 and 10 are recognised; older generations are named by the word.
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Beldebex.Communication.Sessions;
using Beldebex.Machine;
using Beldebex.Machine.Requesters;
using Beldebex.Machine.Settings;

namespace Beldebex.Example
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.Error.WriteLine("usage: mono Example.exe PORT [BAUD] [NAME=VALUE] [v0_4|v0_3|old3150]");
                return 2;
            }
            var rest = args.Skip(1).ToList();
            var baud = rest.FirstOrDefault(a => a.All(char.IsDigit));
            return SingleThreadContext.Run(() => RunAsync(args[0], baud == null ? 9600 : int.Parse(baud),
                rest.FirstOrDefault(a => a.Contains("=")), rest.FirstOrDefault(a => !a.Contains("=") && a != baud)));
        }

        static async Task<int> RunAsync(string port, int baud, string write, string generation)
        {
            const byte address = 1;
            var session = new UartSession { PortName = port, BaudRate = baud };
            session.Open();
            try
            {
                IRequester requester = generation == "v0_4" ? new RequesterV0_4()
                    : generation == "v0_3" ? new RequesterV0_3()
                    : generation == "old3150" ? (IRequester)new RequesterOld3150() : null;
                var probe = requester ?? new RequesterV10();
                if (await probe.FindAsync(session, address) == null)
                {
                    Console.WriteLine($"No station answers at address {address} on {port}");
                    return 1;
                }
                var version = await probe.TryReadVesionAsync(session, address);
                Console.WriteLine($"Protocol version read: {version?.ToString() ?? "none"}");
                requester = requester ?? (version == 2 ? new RequesterV2() : version == 10 ? (IRequester)new RequesterV10() : null);
                if (requester == null)
                {
                    Console.WriteLine("Unknown protocol version: name the generation (v0_4, v0_3, old3150)");
                    return 1;
                }
                Console.WriteLine($"Requester: {requester.GetType().Name}");

                var device = new Device(session, requester, address);
                await device.RefreshAsync(null);

                Print(device.Model);
                foreach (var setting in device.DetailSettings)
                    Print(setting);
                foreach (var tool in device.Tools.Skip(1))
                {
                    Console.WriteLine($"Tool {tool.Name} ({ToolInfo.GetName(tool)})");
                    foreach (var setting in tool.DetailSettings)
                        Print(setting, "  ");
                }

                if (write != null)
                {
                    var name = write.Substring(0, write.IndexOf('='));
                    object owner = device.Tools.Skip(1).FirstOrDefault(t => t.GetType().GetProperty(name) != null) ?? (object)device;
                    if (!(owner.GetType().GetProperty(name)?.GetValue(owner, null) is ISetting setting))
                    {
                        Console.WriteLine($"No setting {name}");
                        return 1;
                    }
                    var written = await setting.WriteAsync((object)int.Parse(write.Substring(name.Length + 1)));
                    Console.WriteLine(written?.WriteResp != null ? $"Written {write}" : $"Writing {write} got no answer");
                    setting.Value = null;
                    await setting.ReadAsync();
                    Print(setting, "Read back: ");
                    var saved = await requester.SaveParameterAsync(device);
                    Console.WriteLine(saved?.WriteResp != null ? "Parameters saved" : "Saving parameters got no answer");
                }
                return 0;
            }
            finally
            {
                session.Close();
            }
        }

        static void Print(ISetting setting, string prefix = "") => Console.WriteLine($"{prefix}{setting.Name}: {setting.Text}");
    }

    /// <summary>
    /// Runs every continuation on the one main thread, as the program's UI thread does: the Device
    /// constructor reads the tool types and rebuilds its tools in the background, and without this the
    /// rebuild could run while a refresh walks the tools.
    /// </summary>
    sealed class SingleThreadContext : SynchronizationContext
    {
        readonly BlockingCollection<Tuple<SendOrPostCallback, object>> _Queue = new BlockingCollection<Tuple<SendOrPostCallback, object>>();

        public override void Post(SendOrPostCallback d, object state) => _Queue.Add(Tuple.Create(d, state));

        public static T Run<T>(Func<Task<T>> func)
        {
            var context = new SingleThreadContext();
            SetSynchronizationContext(context);
            var task = func();
            task.ContinueWith(_ => context._Queue.CompleteAdding(), TaskScheduler.Default);
            foreach (var item in context._Queue.GetConsumingEnumerable())
                item.Item1(item.Item2);
            return task.GetAwaiter().GetResult();
        }
    }
}
