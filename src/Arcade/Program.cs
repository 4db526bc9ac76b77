/*
 * Entry point: an optional argument such as "-Level2" becomes "2" and sets the starting level,
 * with bad input ignored. The game then runs until closed, after which permanent content is
 * unloaded so song files are restored.
 */
namespace Arcade
{
	using System;

	public static class Program
	{
		public static readonly string Version = "v1.2.1 Windows 2024-10-20";
		public static readonly int FPS = 25;
		public static int FirstLevel = 1;
		[STAThread]
		private static void Main(string[] args)
		{
			try
			{
				if (args.Length > 0)
				{
					string level = args[0].ToLower().Replace("-", "");
					if (level.StartsWith("level"))
					{
						level = level.Replace("level", "");
						FirstLevel = Convert.ToInt32(level);
					}
				}
			}
			catch
			{ }
			try
			{
				ErrorLog.TrimLog();
				using (var game = new MainGame())
				{
					game.Run();
					ContentLoader.Unload(true);
				}
			}
			catch (Exception e)
			{
				ErrorLog.Report(e, false);
			}
		}
	}
}
