/*
 * Stores a heading as a whole number of degrees kept in the range 0 to 359, built implicitly from
 * an int of degrees or a float of radians, with both paths passing through Normalize. ToVector
 * turns the heading into a unit vector where 0 points up (negative Y) and 90 points right
 * (positive X), so angles grow clockwise on screen. FromVector goes the other way through the
 * float conversion. Equality and the hash code use only the stored degrees.
 */
using System;
using System.Runtime.CompilerServices;
using Microsoft.Xna.Framework;

namespace Arcade
{
	public class Angle
	{
		private int value;

		public float ToRadians()
		{
			// Degrees are whole numbers, so radians derived here are multiples of one degree.
			return MathHelper.ToRadians(value);
		}

		public static Vector2 Subtract(Vector2 first, Vector2 second)
		{
			return first - second;
		}

		public static Angle FromVector(Vector2 vector)
		{
			// Atan2(-x, y) gives the angle pointing against the vector, so callers pass
			// Subtract(position, target) to get the heading toward the target.
			return (float)Math.Atan2(-vector.X, vector.Y);
		}

		public Vector2 ToVector()
		{
			return new Vector2((float)Math.Sin(ToRadians()), -(float)Math.Cos(ToRadians()));
		}

		private Angle(int degrees)
		{
			value = degrees;
		}

		public static implicit operator int(Angle angle)
		{
			return angle.value;
		}

		private static void Normalize(ref int degrees)
		{
			// Wraps by whole turns in either direction, e.g. 725 becomes 365 and then 5, and -30
			// becomes 330.
			while (degrees >= 360)
			{
				degrees -= 360;
			}
			while (degrees < 0)
			{
				degrees += 360;
			}
		}

		public static implicit operator Angle(int degrees)
		{
			Normalize(ref degrees);
			return new Angle(degrees);
		}

		public static implicit operator Angle(float radians)
		{
			// The cast truncates toward zero, e.g. 1.0 rad is 57.29 degrees and becomes 57, while
			// -0.5 rad is -28.6 and becomes -28, which Normalize turns into 332.
			int value = (int)MathHelper.ToDegrees(radians);
			Normalize(ref value);
			return new Angle(value);
		}

		public static bool operator ==(Angle first, Angle second)
		{
			return first.value == second.value;
		}

		public static bool operator !=(Angle first, Angle second)
		{
			return !(first.value == second.value);
		}

		public override bool Equals(object obj)
		{
			Angle other = obj as Angle;
			return (object)other != null && value == other.value;
		}

		public override int GetHashCode()
		{
			return value;
		}
	}
}
