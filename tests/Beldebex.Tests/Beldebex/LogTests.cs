/*
 * Drives the static log and a Logx instance, then reads back what listeners heard and what the
 * files hold. Each test makes a fresh temp folder the current directory and restores the old one
 * afterwards. The static log's listeners, auto-save and open file are reset in finally blocks, so
 * later tests see none of them. The log writes from its own task, so tests poll for up to five
 * seconds before asserting.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Beldebex.Extention.Debug;
using Extention.Debug;
using Xunit;

namespace Beldebex.Tests.Beldebex
{
    // Both loggers write into the current directory, which each test points at its own temp folder.
    [Collection("current directory")]
    public class LogTests : IDisposable
    {
        /// <summary>
        /// Matches a stamp such as [07 14:03:59.123]; the separator before the milliseconds may be
        /// a dot or a colon.
        /// </summary>
        private const string Stamp = @"\[\d\d \d\d:\d\d:\d\d[.:]\d{3}\]";
        private readonly string old = Environment.CurrentDirectory;
        private readonly string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;

        public LogTests() => Environment.CurrentDirectory = dir;

        public void Dispose()
        {
            Environment.CurrentDirectory = old;
            // The old directory is restored first, so the temp folder is no longer current when it
            // is deleted with its contents.
            Directory.Delete(dir, true);
        }

        [Fact]
        public void Log_entries_reach_listeners_and_the_dated_file_in_their_formats()
        {
            var heard = new StringBuilder();
            // The listener may be called from the log's own task, so appends are locked.
            Action<string> listener = text => { lock (heard) heard.Append(text); };
            log.Write += listener;
            log.IsAutoSave = true;
            try
            {
                log.w("plain {0}", 1);
                log.sw("traced {0}", 2);
                // Bytes from index 1, count 2, give 01 AB; the count appears in brackets after the
                // port name.
                log.wb(new byte[] { 0, 1, 0xAB, 3 }, 1, 2, DateTime.Now, "COM1");
                log.wt("hello", 5, DateTime.Now, "COM2");
                string saved = "";
                // Polls up to 50 times at 100 ms until the last entry reaches the file.
                for (int i = 0; i < 50 && !saved.Contains("COM2[5] hello"); i++)
                {
                    Thread.Sleep(100);
                    var file = Directory.GetFiles(dir, "日志-" + DateTime.Now.ToString("yyyy年MM月dd日") + "-*.log").SingleOrDefault();
                    if (file != null)
                        using (var stream = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                            saved = new StreamReader(stream, Encoding.Default).ReadToEnd();
                }
                string nl = Environment.NewLine;
                foreach (var text in new[] { heard.ToString(), saved })
                {
                    Assert.Matches(Stamp + "# plain 1" + nl, text);
                    Assert.Matches(Stamp + "# " + nameof(Log_entries_reach_listeners_and_the_dated_file_in_their_formats) + " traced 2" + nl, text);
                    Assert.Contains("COM1[2] 01 AB" + nl, text);
                    Assert.Contains("COM2[5] hello" + nl, text);
                }
            }
            finally
            {
                log.IsAutoSave = false;
                log.Write -= listener;
                // Releases the file so Dispose can delete the folder.
                log.tryDisposeFile();
            }
        }

        [Fact]
        public void Log_keeps_writing_after_a_first_log_line_with_a_brace()
        {
            // A domain of its own gives a fresh static log, whose task reads FirstLogs when it starts.
            // The domain is not unloaded: Mono can hang aborting the log's endless task.
            var domain = AppDomain.CreateDomain("log", null, AppDomain.CurrentDomain.SetupInformation);
            // DoCallBack runs the static method inside the new domain; its result comes back only
            // as a string, through SetData and GetData.
            domain.DoCallBack(LogWithBraceInFirstLogs);
            string heard = (string)domain.GetData("heard");
            Assert.Contains("# first {x}", heard);
            Assert.Contains("# after", heard);
        }

        private static void LogWithBraceInFirstLogs()
        {
            var heard = new StringBuilder();
            log.FirstLogs = new[] { "first {x}" };
            log.Write += text => { lock (heard) heard.Append(text); };
            log.w("after");
            for (int i = 0; i < 50 && !heard.ToString().Contains("# after"); i++)
                Thread.Sleep(100);
            AppDomain.CurrentDomain.SetData("heard", heard.ToString());
        }

        [Fact]
        public async Task Logx_writes_stamped_lines_after_the_startup_text_and_raises_Wrote()
        {
            // StartupText is written as the first line of the file.
            var logx = new Logx { StartupText = new[] { "started" } };
            int wrote = 0;
            logx.Wrote += (sender, text) => Interlocked.Increment(ref wrote);
            logx.Write("plain {0}", 1);
            await logx.WriteAsync("async {0}", 2);
            logx.WriteBytes("rx", new byte[] { 1, 0xAB, 2 }, 2);
            await logx.WriteBytesAsync("tx", new byte[] { 3 }, 1);
            // Close comes before reading, so that every line is in the file.
            logx.Close();

            var lines = File.ReadAllLines(Path.Combine(dir, "Log-" + DateTime.Now.ToString("yyyyMMdd") + "-(1).txt"));
            string[] texts = { "started", "plain 1", "async 2", "rx 01 AB", "tx 03" };
            Assert.Equal(texts.Length, lines.Length);
            for (int i = 0; i < texts.Length; i++)
                Assert.Matches("^" + Stamp + " " + texts[i] + "$", lines[i]);
            // Expects 4, one per write call, with the startup line adding none.
            Assert.Equal(4, wrote);
        }
    }
}
