/*
 * Whole-number percentage that clamps any int into 0 to 100 on conversion and reads back as an
 * int. ToString pads to three digits, so 7 gives "007%" and 150 gives "100%".
 */
using System;
using System.Runtime.CompilerServices;
using Microsoft.Xna.Framework;

namespace Arcade
{
	internal class Percentage
	{
		private int value;

		private Percentage(int amount)
		{
			value = amount;
		}

		public static implicit operator int(Percentage percentage)
		{
			return percentage.value;
		}

		public static implicit operator Percentage(int amount)
		{
			return new Percentage(Math.Min(Math.Max(amount, 0), 100));
		}

		public override string ToString()
		{
			return value.ToString("000") + "%";
		}
	}
}
