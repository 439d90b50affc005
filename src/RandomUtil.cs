/*
 * Builds random strings from a character set. Each call seeds System.Random with four bytes from
 * the cryptographic generator, so separate calls get unrelated sequences.
 */
using System;
using System.Text;
using System.Security.Cryptography;

namespace IPFilterTests
{
	public static class RandomUtil
	{
		static readonly char[] _randomStringValues = "abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789".ToCharArray();

		/// <summary>
		/// Draws from the 62 ASCII letters and digits in _randomStringValues.
		/// </summary>
		public static string CreateRandomString(int length)
		{
			return CreateRandomString(length, _randomStringValues);
		}

		public static string CreateRandomString(int length, char[] values)
		{
			int seed = GetSeed();
			Random r = new Random(seed);
			char[] cs = new char[length];
			int charListLength = values.Length;

			for (int i = 0; i < cs.Length; i++)
			{
				cs[i] = values[r.Next(0, charListLength - 1)];
			}

			return new string(cs);
		}

		private static int GetSeed()
		{
			byte[] rnd = new byte[4];
			RandomNumberGenerator generator = RandomNumberGenerator.Create();
			generator.GetBytes(rnd);
			// Combines the four bytes into an int, least significant byte first. A set top bit
			// makes the seed negative, which the Random constructor accepts.
			return rnd[0] | (rnd[1] << 8) | (rnd[2] << 16) | (rnd[3] << 24);
		}
	}
}
