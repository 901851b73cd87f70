/*
 * Converts between byte arrays and hex or binary text, reads up to four bytes as a big-endian int,
 * XORs bytes with a one-byte key in place, and pads strings to a fixed length. The hex and binary
 * printers use MakeupString to left-pad each byte with zeros to a fixed width. PCommService uses
 * Hex2Bytes to turn a start argument into bytes.
 */
using System;
using System.Text;

namespace PrinoVio.Util
{
    /// <summary>
    /// Bin和Hex类型转换的扩展方法类库
    /// </summary>
    public static class BinHex
    {
        /// <summary>
        /// byte[]转为Hex字符串
        /// </summary>
        /// <param name="Bin">二进制</param>
        /// <returns>Hex字符串</returns>
        public static string Bytes2Hex(byte[] Bin)
        {
            if (Bin == null)
                return "";
            StringBuilder sb = new StringBuilder();
            foreach (byte b in Bin)
            {
                // Convert.ToString drops leading zeros, so 0x0A gives "a", is padded to "0a", and
                // becomes "0A" after the final uppercasing.
                sb.Append(MakeupString(Convert.ToString(b, 16), 2, '0'));
            }
            return sb.ToString().ToUpper();
        }

        /// <summary>
        /// byte[]转为二进制字符串
        /// </summary>
        /// <param name="MapBin">二进制端口信息</param>
        /// <returns>二进制字符串</returns>
        public static string Bytes2Bin(byte[] MapBin)
        {
            if (MapBin == null || MapBin.Length < 1)
                return "";
            StringBuilder sb = new StringBuilder();
            foreach (byte b in MapBin)
            {
                // Each byte becomes eight digits. For example, 5 gives "101", which is padded to
                // "00000101".
                sb.Append(MakeupString(Convert.ToString(b, 2), 8, '0'));
            }
            return sb.ToString();
        }

        /// <summary>
        /// byte[]转int
        /// </summary>
        /// <param name="Bin">二进制端口信息</param>
        /// <returns>int整数值</returns>
        public static int Bytes2Int(byte[] Bin)
        {
            if (Bin == null || Bin.Length < 1)
                return 0;
            int r = 0;
            // Only the last four bytes count, read big-endian, and earlier bytes are ignored. For
            // example, {1,2,3,4,5} gives 0x02030405. A leading byte of 0x80 or more in that window
            // makes the result negative.
            for (int i = Bin.Length - 1; i > -1; i--)
            {
                if (i == Bin.Length - 1)
                    r |= Bin[i];
                else if (i == Bin.Length - 2)
                    r |= Bin[i] << 8;
                else if (i == Bin.Length - 3)
                    r |= Bin[i] << 16;
                else if (i == Bin.Length - 4)
                    r |= Bin[i] << 24;
                else
                    break;
            }
            return r;
        }

        /// <summary>
        /// Hex字符转为byte[]
        /// </summary>
        /// <param name="Hex">16进制字符串</param>
        /// <returns>byte[]</returns>
        public static byte[] Hex2Bytes(string Hex)
        {
            // An odd length drops the final character: "ABC" gives the single byte 0xAB. A null
            // argument throws, and non-hex pairs throw FormatException.
            int len = (int)Math.Floor((double)Hex.Length / 2);
            byte[] temp = new byte[len];
            for (int i = 0; i < len; i++)
            {
                string str = Hex.Substring(i * 2, 2);
                temp[i] = Convert.ToByte(str, 16);
            }
            return temp;
        }
        
        /// <summary>
        /// byte[]与byte异或
        /// </summary>
        /// <param name="Key">异或Key</param>
        /// <param name="Bin">二进制端口信息</param>
        /// <returns>异或后的二进制端口信息</returns>
        public static byte[] BytesXor(byte Key, byte[] Bin)
        {
            if (Bin == null || Bin.Length < 1)
                return Bin;
            // Changes the caller's array in place and returns that same array. For example, key
            // 0x0F turns 0x30 into 0x3F.
            for (int i = 0; i < Bin.Length; i++)
            {
                Bin[i] = Convert.ToByte(Bin[i] ^ Key);
            }
            return Bin;
        }

        /// <summary>
        /// 使用指定字符在左补齐数据
        /// </summary>
        /// <param name="Str">字符串</param>
        /// <param name="Len">数据长度</param>
        /// <param name="c">补的字符</param>
        /// <returns>补充后的字符串</returns>
        public static string MakeupString(string Str, int Len, char c)
        {
            return MakeupString(Str, Len, true, c);
        }

        /// <summary>
        /// 使用指定字符补齐数据
        /// </summary>
        /// <param name="Str">字符串</param>
        /// <param name="Len">数据长度</param>
        /// <param name="Left">是否是左补</param>
        /// <param name="c">补的字符</param>
        /// <returns>补充后的字符串</returns>
        public static string MakeupString(string Str, int Len, bool Left, char c)
        {
            // Null or empty input gives Len copies of c. A string already at least Len long is
            // returned unchanged, not cut. For example, ("7", 3, '0') gives "007".
            if (String.IsNullOrEmpty(Str))
                return new string(c, Len);
            while (Str.Length < Len)
            {
                if (Left)
                    Str = c + Str;
                else
                    Str = Str + c;
            }
            return Str;
        }
    }
}
