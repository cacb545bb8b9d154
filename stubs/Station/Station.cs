// Stands in for a soldering station: a Modbus RTU slave on a serial port (the far end of the socat
// serial line), answering 01/03/04 reads and 05/06/10 writes from and into coil, input-register and
// holding-register tables loaded from a data file (one file per station generation, see data/).
// Usage: mono Station.exe PORT DATAFILE   (run under stubs/serial-line/with-serial-line.sh on a pty)
// Data file lines:  address 1   |   holding|input|coil ADDR = VALUE [VALUE ...]   # comment
// Values are numbers (0x.. or decimal) for consecutive registers, or "text" packed two characters a
// register (high byte first). A register with no line reads 0. Writes change the tables in memory only.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Ports;
using System.Text;

namespace Station
{
    public static class Program
    {
        static byte address = 1;
        static readonly Dictionary<string, Dictionary<int, ushort>> tables = new Dictionary<string, Dictionary<int, ushort>>
        {
            ["coil"] = new Dictionary<int, ushort>(), ["input"] = new Dictionary<int, ushort>(), ["holding"] = new Dictionary<int, ushort>(),
        };

        public static int Main(string[] args)
        {
            if (args.Length != 2)
            {
                Console.Error.WriteLine("usage: mono Station.exe PORT DATAFILE");
                return 2;
            }
            Load(args[1]);
            var port = new SerialPort(args[0], 115200) { ReadTimeout = 30 };
            port.Open();
            Console.WriteLine("ready");
            var buffer = new List<byte>();
            var chunk = new byte[256];
            while (true)
            {
                try
                {
                    var n = port.Read(chunk, 0, chunk.Length);
                    for (var i = 0; i < n; i++) buffer.Add(chunk[i]);
                }
                catch (TimeoutException)
                {
                    // A silent gap ends a frame: whatever is left is answered if its CRC holds, else dropped.
                    if (buffer.Count >= 4 && Crc(buffer, buffer.Count - 2) == (buffer[buffer.Count - 2] | buffer[buffer.Count - 1] << 8))
                        Answer(port, buffer.ToArray());
                    buffer.Clear();
                    continue;
                }
                // Known functions have a known length; answer as soon as a whole frame is in.
                while (buffer.Count >= 8)
                {
                    var length = buffer[1] == 0x10 || buffer[1] == 0x0F ? 9 + buffer[6] : buffer[1] <= 6 ? 8 : 0;
                    if (length == 0 || buffer.Count < length) break;
                    if (Crc(buffer, length - 2) == (buffer[length - 2] | buffer[length - 1] << 8))
                    {
                        Answer(port, buffer.GetRange(0, length).ToArray());
                        buffer.RemoveRange(0, length);
                    }
                    else buffer.RemoveAt(0);
                }
            }
        }

        static void Load(string file)
        {
            foreach (var raw in File.ReadAllLines(file))
            {
                var line = raw;
                var hash = line.IndexOf('#', line.LastIndexOf('"') + 1);
                if (hash >= 0) line = line.Substring(0, hash);
                line = line.Trim();
                if (line.Length == 0) continue;
                var parts = line.Split(new[] { ' ', '\t' }, 2, StringSplitOptions.RemoveEmptyEntries);
                if (parts[0] == "address")
                {
                    address = (byte)Number(parts[1].Trim());
                    continue;
                }
                var sides = parts[1].Split(new[] { '=' }, 2);
                var table = tables[parts[0]];
                var register = Number(sides[0].Trim());
                var value = sides[1].Trim();
                if (value.StartsWith("\""))
                {
                    var text = Encoding.ASCII.GetBytes(value.Trim('"'));
                    for (var i = 0; i < text.Length; i += 2)
                        table[register++] = (ushort)(text[i] << 8 | (i + 1 < text.Length ? text[i + 1] : 0));
                }
                else
                    foreach (var item in value.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries))
                        table[register++] = (ushort)Number(item);
            }
        }

        static int Number(string text) => text.StartsWith("0x", StringComparison.OrdinalIgnoreCase)
            ? int.Parse(text.Substring(2), NumberStyles.HexNumber)
            : int.Parse(text);

        static ushort Get(string table, int register) => tables[table].TryGetValue(register, out var value) ? value : (ushort)0;

        static void Answer(SerialPort port, byte[] request)
        {
            if (request[0] != address) return;
            var function = request[1];
            var start = request[2] << 8 | request[3];
            var count = request.Length >= 6 ? request[4] << 8 | request[5] : 0;
            var reply = new List<byte> { address, function };
            switch (function)
            {
                case 0x01:
                    reply.Add((byte)((count + 7) / 8));
                    for (var i = 0; i < count; i += 8)
                    {
                        byte bits = 0;
                        for (var j = 0; j < 8 && i + j < count; j++)
                            if (Get("coil", start + i + j) != 0) bits |= (byte)(1 << j);
                        reply.Add(bits);
                    }
                    break;
                case 0x03:
                case 0x04:
                    reply.Add((byte)(count * 2));
                    for (var i = 0; i < count; i++)
                    {
                        var value = Get(function == 0x03 ? "holding" : "input", start + i);
                        reply.Add((byte)(value >> 8));
                        reply.Add((byte)value);
                    }
                    break;
                case 0x05:
                    tables["coil"][start] = (ushort)(count == 0xFF00 ? 1 : 0);
                    reply.AddRange(new[] { request[2], request[3], request[4], request[5] });
                    break;
                case 0x06:
                    tables["holding"][start] = (ushort)count;
                    reply.AddRange(new[] { request[2], request[3], request[4], request[5] });
                    break;
                case 0x10:
                    for (var i = 0; i < count; i++)
                        tables["holding"][start + i] = (ushort)(request[7 + i * 2] << 8 | request[8 + i * 2]);
                    reply.AddRange(new[] { request[2], request[3], request[4], request[5] });
                    break;
                default:
                    reply[1] = (byte)(function | 0x80);
                    reply.Add(0x01);
                    break;
            }
            var crc = Crc(reply, reply.Count);
            reply.Add((byte)crc);
            reply.Add((byte)(crc >> 8));
            port.Write(reply.ToArray(), 0, reply.Count);
        }

        // CRC-16/MODBUS: poly 0x8005 reflected (0xA001), init 0xFFFF, sent low byte first.
        static int Crc(IList<byte> data, int length)
        {
            var crc = 0xFFFF;
            for (var i = 0; i < length; i++)
            {
                crc ^= data[i];
                for (var bit = 0; bit < 8; bit++)
                    crc = (crc & 1) != 0 ? crc >> 1 ^ 0xA001 : crc >> 1;
            }
            return crc;
        }
    }
}
