/*
 * Appends exception reports to a log file placed beside the entry assembly and named after the app
 * domain. Each report has a timestamp and a condensed stack trace. A non-silent report also shows
 * a message box and flags a critical error on the game. TrimLog keeps the file bounded by dropping
 * its older half once it grows past 255 lines.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Xna.Framework.Input;
using MessageBox = System.Windows.Forms.MessageBox;

namespace Arcade
{
	internal static class ErrorLog
	{
		private static readonly object logLock = new object();

		private static readonly string ErrorFile = Path.GetDirectoryName(Assembly.GetEntryAssembly().Location) + "\\" + AppDomain.CurrentDomain.FriendlyName + ".error.log";

		private static readonly string DateFormat = "yyyy-MM-dd HH:mm:ss";

		public static void Report(Exception exception, bool silent = false)
		{
			string message = "ERROR: " + exception.Message;
			if (!silent)
			{
				Log(message);
			}
			message += Environment.NewLine;
			string report;
			try
			{
				report = message + Environment.NewLine;
				string previousLine = "";
				// File info is requested so frames can carry line numbers; frames whose line
				// number is 0 leave that part out.
				StackFrame[] frames = new StackTrace(exception, fNeedFileInfo: true).GetFrames();
				foreach (StackFrame stackFrame in frames)
				{
					string line = ">" + stackFrame.GetMethod().DeclaringType?.ToString() + " " + ((stackFrame.GetFileLineNumber() != 0) ? (":" + stackFrame.GetFileLineNumber() + " ") : "") + "(" + stackFrame.GetMethod().Name + ")" + Environment.NewLine;
					// Consecutive identical lines, such as from deep recursion in one method, are
					// written only once.
					if (line != previousLine)
					{
						report += line;
					}
					previousLine = line;
				}
			}
			catch
			{
				// If walking the frames throws, the report falls back to the exception's own
				// StackTrace text.
				report = message + exception.StackTrace;
			}
			// Serializes appends so reports from several threads do not interleave within the
			// file.
			lock (logLock)
			{
				File.AppendAllText(ErrorFile, "[" + DateTime.Now.ToString(DateFormat) + "] " + Environment.NewLine + report + Environment.NewLine + Environment.NewLine);
			}
			if (!silent)
			{
				Cursor.Show();
				MessageBox.Show(message, AppDomain.CurrentDomain.FriendlyName, MessageBoxButtons.OK, MessageBoxIcon.Hand);
				MainGame.FlagCriticalError();
			}
		}

		public static void TrimLog()
		{
			try
			{
				if (File.Exists(ErrorFile))
				{
					string[] lines = File.ReadAllLines(ErrorFile);
					if (lines.Length > 255)
					{
						// Keeps the newest half, e.g. 300 lines skips 150 and rewrites the last
						// 150; any failure while trimming is swallowed.
						File.WriteAllLines(ErrorFile, lines.Skip(lines.Length / 2).ToArray());
					}
				}
			}
			catch
			{
			}
		}

		public static void Log(object message)
		{
		}
	}
}
