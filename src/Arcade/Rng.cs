/*
 * Process-wide random source in which every call locks the shared Random, since Random is not safe
 * to use from several threads at once. Reseed must run before any other call because the field
 * starts null. NextInt and NextRange exclude their upper bound, and NextBool and NextOrZero are
 * each an even coin flip.
 */
using System;

namespace Arcade
{
	public static class Rng
	{
		private static Random randomNumberGenerator;

		public static void Reseed()
		{
			randomNumberGenerator = new Random();
		}

		public static int Next()
		{
			lock (randomNumberGenerator)
			{
				return randomNumberGenerator.Next();
			}
		}

		public static int NextInt(int max)
		{
			lock (randomNumberGenerator)
			{
				return randomNumberGenerator.Next(max);
			}
		}

		public static int NextRange(int min, int max)
		{
			lock (randomNumberGenerator)
			{
				return randomNumberGenerator.Next(min, max);
			}
		}

		public static bool NextBool()
		{
			lock (randomNumberGenerator)
			{
				return randomNumberGenerator.Next(2) == 0;
			}
		}

		public static int NextOrZero(int value)
		{
			lock (randomNumberGenerator)
			{
				return (randomNumberGenerator.Next(2) == 0) ? 0 : value;
			}
		}
	}
}
