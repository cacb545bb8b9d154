/*
 * A static logger built as a queue with one background consumer. w, sw, wb and wt wrap each call
 * in a LogData entry and enqueue it under a lock, signalling an event. The task started by the
 * static constructor dequeues entries and formats them into a buffer of roughly 1 KB. It then
 * raises the Write event with the batch and, when IsAutoSave is set, appends it to a log file in
 * the current directory. That file is reopened by name on first use, then rotated and flushed from
 * the same task.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Beldebex.Extention.Classes;

namespace Beldebex.Extention.Debug
{
	public enum LogDataType
	{
		Default,
		Bytes,
		Text
	}
	public class log
	{
		private static Queue<LogData> _LogQueue = new Queue<LogData>();
		private static AutoResetEvent _LogEvent = new AutoResetEvent(false);
		/// <summary>
		/// Tick stamps are compared by unsigned subtraction, so elapsed time stays correct when
		/// Environment.TickCount wraps.
		/// </summary>
		private static uint _CreateFileTick;
		private static uint _FlushFileTick;
		private static StreamWriter _LogStreamWriter;
		/// <summary>
		/// Read only once, when the background task builds its header, so it must be set before
		/// that point to appear.
		/// </summary>
		public static string[] FirstLogs { get; set; }
		public static bool IsAutoSave = false;
		public static bool _IsWrote = false;
		public static event Action<string> Write;
		public static string FilePath { get; private set; }
		/// <summary>
		/// Runs before the first use of any static member and starts the task, whose loop never
		/// exits.
		/// </summary>
		static log()
		{
			Task.Factory.StartNew(logTask);
		}
		private static void logTask()
		{
			int bufferedLength = 0;
			StringBuilder log = new StringBuilder();
			var os = new Microsoft.VisualBasic.Devices.ComputerInfo();
			log.AppendFormat("["+DateTime.Now.ToString("dd HH:mm:ss")+"]# " + "操作系统：{0}\r\n", os.OSFullName);
			if (FirstLogs != null)
			{
				foreach (var item in FirstLogs)
				{
					log.Append("[" + DateTime.Now.ToString("dd HH:mm:ss") + "]# " + item+ "\r\n");
				}
			}
			while (true)
			{
				try
				{
					// With nothing queued, the task waits up to one second for a put signal; with
					// entries waiting, it sleeps 100 ms so more can arrive and go out in one
					// batch.
					if (_LogQueue.Count == 0)
					{
						_LogEvent.WaitOne(1000);
					}
					else
					{
						Thread.Sleep(100);
					}
					// The batch stops once the buffer reaches 1024 characters; the last entry may
					// overrun that limit, and the rest waits for the next pass.
					while (_LogQueue.Count > 0 && log.Length < 1024)
					{
						LogData data;
						lock (_LogQueue)
						{
							data = _LogQueue.Dequeue();
						}
						if (data != null)
						{
							if (data.Type == LogDataType.Default)
							{
								log.Append("[");
								log.Append(data.Time.ToString("dd HH:mm:ss.fff"));
								log.Append("]# ");
								if (data.Trace != null)
								{
									// Frame 0 is sw itself, where the trace was taken, so frame 1
									// names the method that called sw.
									log.Append(data.Trace.GetFrame(1).GetMethod().Name);
									log.Append(" ");
								}
								// A format that does not match its arguments throws here and is
								// reported by the outer catch.
								log.AppendFormat(data.Format, data.Args);
								log.AppendLine();
							}
							else if (data.Type == LogDataType.Bytes)
							{
								// A negative Length makes the hex cover the rest of the array from
								// Offset, while the bracketed count prints Length as given.
								var line = BitConverterEx.ToString(data.Bytes, data.Offset, data.Length);
								if (data.LogFormater == null)
								{
									log.Append(data.OwnerName);
									log.Append("[");
									log.Append(data.Length);
									log.Append("] ");
									log.AppendLine(line);
								}
								else
								{
									log.Append(data.LogFormater.GetText(data.OwnerName, data.Length, line, data.Time));
								}
							}
							else if (data.Type == LogDataType.Text)
							{
								var text = data.Text;
								if (data.LogFormater == null)
								{
									log.Append(data.OwnerName);
									log.Append("[");
									log.Append(data.Length);
									log.Append("] ");
									log.AppendLine(text);
								}
								else
								{
									log.Append(data.LogFormater.GetText(data.OwnerName, data.Length, text, data.Time));
								}
							}
							// bufferedLength records that something was appended; a null entry is
							// skipped and leaves it unchanged.
							bufferedLength = log.Length;
						}
					}

					if (bufferedLength > 0)
					{
						var logs = log.ToString();
						if (IsAutoSave)
						{
							if (_LogStreamWriter == null)
							{
								findLastWriteFile();
							}
							// At most every 30 minutes the current file is checked, and once it
							// passes 4 MiB (4,194,304 bytes) a new timestamped file replaces it.
							if ((uint)Environment.TickCount - _CreateFileTick > 30 * 60 * 1000)
							{
								_CreateFileTick = (uint)Environment.TickCount;
								var info = new FileInfo(FilePath);
								if (info.Length > 4 * 1024 * 1024)
								{
									createFile("");
								}
							}
							// If no file could be opened, the writer stays null and the batch only
							// reaches the Write event.
							_LogStreamWriter?.Write(logs);
						}
						Write?.Invoke(logs);

						_IsWrote = true;
						log.Clear();
						bufferedLength = 0;
					}

					// While a writer is open this passes on every loop, but tryFlushFile only
					// flushes when a batch was written since the last flush.
					if ((IsAutoSave && (uint)Environment.TickCount - _FlushFileTick > 30000) || _LogStreamWriter != null)
					{
						tryFlushFile();
					}
				}
				catch (Exception e)
				{
					// Errors go to the Write event instead of ending the loop; they are not
					// queued, so they never reach the file.
					Write?.Invoke(DateTime.Now.ToString("[dd HH:mm:ss.fff]") + "# logTask " + e.Message+"\r\n");
				}
			}
		}
		public static void flushFile()
		{
			// Waits at most about one second for the queue to empty; an empty queue means entries
			// were dequeued, not necessarily written.
			for (int i = 0; i < 10 && _LogQueue.Count > 0; i++)
			{
				Thread.Sleep(100);
			}
			tryFlushFile();
		}
		private static bool tryFlushFile(bool is_force = false)
		{
			_FlushFileTick = (uint)Environment.TickCount;
			if (_IsWrote | is_force)
			{
				_LogStreamWriter?.Flush();
				_IsWrote = false;
				return true;
			}
			return false;
		}
		/// <summary>
		/// Reuses today's newest file that matches the generated name pattern and was written after
		/// midnight; if there is none, createFile gets an empty path and makes a new name.
		/// </summary>
		private static void findLastWriteFile()
		{
			string[] files = Directory.GetFiles(Directory.GetCurrentDirectory(), "*.log");
			string pattern = string.Format(@"^日志-{0}-[0-2][\d]时[0-5][\d]分[0-5][\d]秒-[\d]*.log", DateTime.Now.ToString("yyyy年MM月dd日"));
			DateTime now = DateTime.Now;
			DateTime result = new DateTime(now.Year, now.Month, now.Day, 0, 0, 0);
			string logFile = string.Empty;
			foreach (string file in files)
			{
				string teampFile = Path.GetFileName(file);
				if (Regex.IsMatch(teampFile, pattern))
				{
					FileInfo info = new FileInfo(teampFile);
					if (DateTime.Compare(info.LastWriteTime, result) > 0)
					{
						result = info.LastWriteTime;
						logFile = file;
					}
				}
			}
			createFile(logFile);
		}
		/// <summary>
		/// Returns true only when an open writer was flushed and disposed. Either way the writer is
		/// cleared, so the next batch reopens a file. Errors are queued through sw.
		/// </summary>
		public static bool tryDisposeFile()
		{
			bool retValue = false;
			try
			{
				if (_LogStreamWriter != null)
				{
					_LogStreamWriter.Flush();
					_LogStreamWriter.Dispose();
					retValue = true;
				}
			}
			catch (Exception e)
			{
				log.sw("{0}", e.Message);
			}
			_LogStreamWriter = null;
			_IsWrote = false;
			return retValue;
		}
		private static void createFile(string file_path = "")
		{
			tryDisposeFile();
			try
			{
				if (string.IsNullOrEmpty(file_path))
				{
					FilePath = Path.Combine(Directory.GetCurrentDirectory(), "日志-" + DateTime.Now.ToString("yyyy年MM月dd日-HH时mm分ss秒-FFFFFF") + ".log");
				}
				else
				{
					FilePath = file_path;
				}
				// Opened for appending, so a reused file keeps its earlier content; both ticks
				// restart from the open.
				_LogStreamWriter = new StreamWriter(FilePath, true, Encoding.Default);
				_CreateFileTick = (uint)Environment.TickCount;
				_FlushFileTick = (uint)Environment.TickCount;
			}
			catch (Exception e)
			{
				// A failed explicit path falls back once to a generated name; if that also fails,
				// logging continues without a file.
				if (string.IsNullOrEmpty(file_path))
				{
					tryDisposeFile();
				}
				else
				{
					createFile("");
				}
				log.sw("{0}", e.Message);
			}
		}
		private static void put(LogData data)
		{
			// The task dequeues under this same lock, which keeps enqueue and dequeue from
			// interleaving.
			lock (_LogQueue)
			{
				try
				{
					_LogQueue.Enqueue(data);
					_LogEvent.Set();
				}
				catch { }
			}
		}
		public static void w(string format, params object[] args)
		{
			put(new LogData(LogDataType.Default) { Time = DateTime.Now, Tick = (uint)Environment.TickCount, Format = format, Args = args });
		}
		/// <summary>
		/// Unlike w, captures a stack trace so the line is prefixed with the calling method's name.
		/// </summary>
		public static void sw(string format, params object[] args)
		{
			put(new LogData(LogDataType.Default) { Time = DateTime.Now, Tick = (uint)Environment.TickCount, Trace = new System.Diagnostics.StackTrace(), Format = format, Args = args });
		}
		public static void wb(byte[] bytes, int offset, int length, DateTime time, string name = "", ILogFormater log_settings = null)
		{
			put(new LogData(LogDataType.Bytes) { Bytes = bytes, Offset = offset, Length = length, Time = time, OwnerName = name, LogFormater = log_settings });
		}
		/// <summary>
		/// length is printed as given and is not derived from text.
		/// </summary>
		public static void wt(string text, int length, DateTime time, string name = "", ILogFormater log_settings = null)
		{
			put(new LogData(LogDataType.Text) { Text = text, Length = length, Time = time, OwnerName = name, LogFormater = log_settings });
		}
	}
}
