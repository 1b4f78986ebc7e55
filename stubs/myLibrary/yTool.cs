// Stand-in for the author's unpublished library myLibrary (yTool): only the members that src/ calls.
using System;
using System.IO;

namespace myLibrary.yTool
{
    public static class myConvert
    {
        /// <summary>
        /// Hex text such as "01 0000 0008", spaces and line breaks allowed, to bytes. Returns null
        /// with len 0 when there are no bytes, a half byte or a character that is not hex.
        /// </summary>
        public static byte[] text_hex_string2byte_array(string text, ref int len)
        {
            len = 0;
            string hex = (text ?? "").Replace(" ", "").Replace("\t", "").Replace("\r", "").Replace("\n", "");
            if (hex.Length == 0 || hex.Length % 2 != 0 || !myGeneral.is_digital(hex, 16))
                return null;
            byte[] buf = new byte[hex.Length / 2];
            for (int i = 0; i < buf.Length; i++)
                buf[i] = Convert.ToByte(hex.Substring(i * 2, 2), 16);
            len = buf.Length;
            return buf;
        }
    }

    public static class myGeneral
    {
        /// <summary>True when text is a number in the given base between min and max.</summary>
        public static bool digital_input(string text, int num_base, long min, long max)
        {
            if (!is_digital(text, num_base) || text.Length > 15)
                return false;
            long value = 0;
            foreach (char c in text)
                value = value * num_base + Convert.ToInt32(c.ToString(), 16);
            return value >= min && value <= max;
        }

        /// <summary>True when text is not empty and every character is a digit of the base.</summary>
        public static bool is_digital(string text, int num_base)
        {
            if (string.IsNullOrEmpty(text))
                return false;
            foreach (char c in text)
            {
                int digit = Uri.IsHexDigit(c) ? Convert.ToInt32(c.ToString(), 16) : -1;
                if (digit < 0 || digit >= num_base)
                    return false;
            }
            return true;
        }

        /// <summary>True when text holds hex digits, spaces and line breaks only.</summary>
        public static bool check_hex_string_input(string text)
        {
            foreach (char c in text)
            {
                if (!Uri.IsHexDigit(c) && c != ' ' && c != '\r' && c != '\n')
                    return false;
            }
            return true;
        }

        public static bool check_directory(string path)
        {
            return !string.IsNullOrEmpty(path) && Directory.Exists(path);
        }

        /// <summary>0 when text is an IPv4 address in dotted decimal, -1 otherwise.</summary>
        public static int check_ip(string text)
        {
            string[] parts = (text ?? "").Split('.');
            if (parts.Length != 4)
                return -1;
            foreach (string part in parts)
            {
                if (part.Length > 3 || !digital_input(part, 10, 0, 255))
                    return -1;
            }
            return 0;
        }
    }
}
