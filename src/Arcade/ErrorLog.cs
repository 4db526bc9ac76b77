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
	/// <summary>
	/// Appends exception reports to a log file beside the executable.
	/// </summary>
	internal static class ErrorLog
	{
		private static readonly object logLock = new object();

		private static readonly string ErrorFile = Path.GetDirectoryName(Assembly.GetEntryAssembly().Location) + "\\" + AppDomain.CurrentDomain.FriendlyName + ".error.log";

		private static readonly string DateFormat = "yyyy-MM-dd HH:mm:ss";

		public static void Report(Exception exception, bool silent = false)
		{
			// The short message is used for the dialog; the file gets the full trace.
			string text = "ERROR: " + exception.Message;
			if (!silent)
			{
				Log(text);
			}
			text += Environment.NewLine;
			string text2;
			try
			{
				text2 = text + Environment.NewLine;
				string text3 = "";
				StackFrame[] frames = new StackTrace(exception, fNeedFileInfo: true).GetFrames();
				foreach (StackFrame stackFrame in frames)
				{
					string text4 = ">" + stackFrame.GetMethod().DeclaringType?.ToString() + " " + ((stackFrame.GetFileLineNumber() != 0) ? (":" + stackFrame.GetFileLineNumber() + " ") : "") + "(" + stackFrame.GetMethod().Name + ")" + Environment.NewLine;
					// The same frame line repeated back to back is written only once, which
					// shortens deep recursion traces.
					if (text4 != text3)
					{
						text2 += text4;
					}
					text3 = text4;
				}
			}
			catch
			{
				// If building the frames throws, the plain StackTrace text is used instead.
				text2 = text + exception.StackTrace;
			}
			lock (logLock)
			{
				File.AppendAllText(ErrorFile, "[" + DateTime.Now.ToString(DateFormat) + "] " + Environment.NewLine + text2 + Environment.NewLine + Environment.NewLine);
			}
			if (!silent)
			{
				// Shows the mouse cursor so the message box can be clicked.
				Cursor.Show();
				MessageBox.Show(text, AppDomain.CurrentDomain.FriendlyName, MessageBoxButtons.OK, MessageBoxIcon.Hand);
				MainGame.FlagCriticalError();
			}
		}

		public static void TrimLog()
		{
			try
			{
				if (File.Exists(ErrorFile))
				{
					string[] array = File.ReadAllLines(ErrorFile);
					// Over 255 lines, the older half is dropped; for example 300 lines keep the
					// last 150.
					if (array.Length > 255)
					{
						File.WriteAllLines(ErrorFile, array.Skip(array.Length / 2).ToArray());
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
