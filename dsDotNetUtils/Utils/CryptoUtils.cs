/*
 * Turns text into Base64 of its UTF-8 bytes XORed with a repeating fixed key, and back; XOR undoes
 * itself, so both directions share one routine.
 */
using System;
using System.Text;

namespace dsDotNetUtils.Utils.General
{
    /// <summary>
    /// Reversible obfuscation of stored values, so they are not kept as plain text.
    /// </summary>
    public static class CryptoUtils
    {
        private static readonly byte[] Key = Encoding.UTF8.GetBytes("dsDotNetUtils");

        public static string Obfuscate(string value)
        {
            // Null or empty input gives an empty string in both directions.
            return string.IsNullOrEmpty(value) ? string.Empty : Convert.ToBase64String(Xor(Encoding.UTF8.GetBytes(value)));
        }

        public static string Deobfuscate(string value)
        {
            // Input that is not Base64 makes FromBase64String throw FormatException.
            return string.IsNullOrEmpty(value) ? string.Empty : Encoding.UTF8.GetString(Xor(Convert.FromBase64String(value)));
        }

        private static byte[] Xor(byte[] data)
        {
            // Changes the array in place; byte i is combined with key byte i mod key length.
            for (var i = 0; i < data.Length; i++) data[i] ^= Key[i % Key.Length];
            return data;
        }
    }
}
