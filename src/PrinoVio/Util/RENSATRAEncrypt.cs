/*
 * Packs a byte array into a self-contained encrypted packet and unpacks it again. Encrypt encrypts
 * with a fresh AES-128 CBC key and IV, scatters those 32 key bytes among the ciphertext at random
 * positions, and records the positions in a text map. A header of one XOR key byte, the map length
 * and the plaintext length precedes the map and the mixed bytes, and all of them are XORed with
 * that key. PacketLength reads only the header to tell how many bytes a whole packet needs, and
 * Decrypt reverses each step.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace PrinoVio.Util
{
  internal static class RENSATRAEncrypt
  {
    /// <summary>
    /// Returns an empty array if any step throws. A null input is treated as empty, so it still
    /// yields a packet.
    /// </summary>
    public static byte[] Encrypt(byte[] Bin)
    {
      try
      {
        if (Bin == null)
          Bin = new byte[0];
        // Seeding from a new Guid's hash gives each call a different interleaving, different
        // terminator letters and a different XOR key.
        Random random = new Random(Guid.NewGuid().GetHashCode());
        Rijndael rijndael = Rijndael.Create();
        rijndael.BlockSize = 128;
        rijndael.FeedbackSize = 128;
        rijndael.KeySize = 128;
        rijndael.Mode = CipherMode.CBC;
        rijndael.Padding = PaddingMode.ISO10126;
        rijndael.GenerateKey();
        rijndael.GenerateIV();
        // The IV goes first and the key second, 32 bytes in all, and Decrypt splits them back in
        // that order.
        List<byte> keyMaterial = new List<byte>();
        keyMaterial.AddRange(rijndael.IV);
        keyMaterial.AddRange(rijndael.Key);
        byte[] keyMaterialBytes = keyMaterial.ToArray();
        byte[] cipherBytes = null;
        using (MemoryStream memoryStream = new MemoryStream())
        {
          using (CryptoStream cryptoStream = new CryptoStream(memoryStream, rijndael.CreateEncryptor(), CryptoStreamMode.Write))
            cryptoStream.Write(Bin, 0, Bin.Length);
          cipherBytes = memoryStream.ToArray();
        }
        List<byte> mixed = new List<byte>();
        StringBuilder layout = new StringBuilder();
        int cipherLength = cipherBytes.Length;
        int keyLength = keyMaterial.Count;
        int keyIndex = 0;
        int cipherIndex = 0;
        // This is the chance of taking a key byte at each step, equal to the key share of all
        // bytes. With 16 cipher bytes and 32 key bytes it is 32/48, about 0.67.
        double keyRatio = (double) keyLength / (cipherLength + keyLength);
        while (cipherIndex < cipherLength && keyIndex < keyLength)
        {
          if (random.NextDouble() > keyRatio)
          {
            mixed.Add(cipherBytes[cipherIndex]);
            layout.Append('0');
            ++cipherIndex;
          }
          else
          {
            mixed.Add(keyMaterial[keyIndex]);
            layout.Append('1');
            ++keyIndex;
          }
        }
        // When one source runs out, the rest of the other is appended in order, so the layout
        // holds exactly one character per mixed byte.
        if (cipherIndex < cipherLength)
        {
          byte[] rest = new byte[cipherLength - cipherIndex];
          Array.Copy(cipherBytes, cipherIndex, rest, 0, rest.Length);
          mixed.AddRange(rest);
          layout.Append(new string('0', cipherLength - cipherIndex));
        }
        if (keyIndex < keyLength)
        {
          byte[] rest = new byte[keyLength - keyIndex];
          Array.Copy(keyMaterialBytes, keyIndex, rest, 0, rest.Length);
          mixed.AddRange(rest);
          layout.Append(new string('1', keyLength - keyIndex));
        }
        byte[] mixedBytes = mixed.ToArray();
        string layoutText = layout.ToString();
        StringBuilder mapBuilder = new StringBuilder();
        int zeroCount = 0;
        foreach (char ch in layoutText)
        {
          // Each key byte writes the number of cipher bytes before it in decimal,
          // followed by one random letter A-F as a terminator. Layout "0010" gives "2" plus a
          // letter. Zeros after the last key byte are not written, and Decrypt adds them back.
          if (ch == '1')
          {
            mapBuilder.Append(zeroCount.ToString() + Convert.ToString(random.Next(10, 16), 16).ToUpper());
            zeroCount = 0;
          }
          else
            ++zeroCount;
        }
        byte[] mapBytes = Encoding.ASCII.GetBytes(mapBuilder.ToString());
        // Next(1, 256) gives 1 to 255, so the XOR key is never zero.
        byte key = Convert.ToByte(random.Next(1, 256));
        List<byte> output = new List<byte>();
        output.Add(key);
        // The header holds the map length, formatted as hex with width argument 4, and the
        // plaintext length, with width argument 8. PacketLength and Decrypt read them back as 2
        // and 4 bytes.
        output.AddRange(BinHex.BytesXor(key, BinHex.Hex2Bytes(BinHex.MakeupString(Convert.ToString(mapBytes.Length, 16), 4, '0'))));
        output.AddRange(BinHex.BytesXor(key, BinHex.Hex2Bytes(BinHex.MakeupString(Convert.ToString(Bin.Length, 16), 8, '0'))));
        output.AddRange(BinHex.BytesXor(key, mapBytes));
        output.AddRange(BinHex.BytesXor(key, mixedBytes));
        return output.ToArray();
      }
      catch
      {
        return new byte[0];
      }
    }

    /// <summary>
    /// The length of the whole packet at the start of EnBin, from the header that Encrypt writes, or
    /// 0 while the header is incomplete.
    /// </summary>
    public static long PacketLength(IList<byte> EnBin)
    {
      // Below 7 bytes the key byte, the 2-byte map length and the 4-byte data length are not all
      // present yet.
      if (EnBin == null || EnBin.Count < 7)
        return 0;
      byte key = EnBin[0];
      int mapLength = BinHex.Bytes2Int(BinHex.BytesXor(key, new byte[] { EnBin[1], EnBin[2] }));
      // A 5-byte plaintext gives (5/16+1)*16 = 16 cipher bytes. A 16-byte plaintext gives 32,
      // because a whole block of padding is added even then.
      uint dataLength = (uint) BinHex.Bytes2Int(BinHex.BytesXor(key, new byte[] { EnBin[3], EnBin[4], EnBin[5], EnBin[6] }));
      // ISO10126 padding fills the cipher up to the next whole block, and the 32 key bytes follow.
      return 1 + 2 + 4 + mapLength + ((long) dataLength / 16 + 1) * 16 + 32;
    }

    /// <summary>
    /// Returns an empty array for null or empty input and on any exception. It also returns one
    /// when the rebuilt layout does not match the mixed bytes or holds other than 32 key bytes.
    /// </summary>
    public static byte[] Decrypt(byte[] EnBin)
    {
      try
      {
        if (EnBin == null || EnBin.Length < 1)
          return new byte[0];
        using (MemoryStream input = new MemoryStream(EnBin))
        {
          input.Seek(0L, SeekOrigin.Begin);
          byte key = (byte) input.ReadByte();
          byte[] mapLengthBytes = new byte[2];
          input.Read(mapLengthBytes, 0, 2);
          int mapLength = BinHex.Bytes2Int(BinHex.BytesXor(key, mapLengthBytes));
          byte[] dataLengthBytes = new byte[4];
          input.Read(dataLengthBytes, 0, dataLengthBytes.Length);
          int dataLength = BinHex.Bytes2Int(BinHex.BytesXor(key, dataLengthBytes));
          byte[] mapData = new byte[mapLength];
          input.Read(mapData, 0, mapData.Length);
          string map = Encoding.ASCII.GetString(BinHex.BytesXor(key, mapData));
          // Every byte after the header and the map is taken as mixed data, so EnBin must hold
          // exactly one packet.
          byte[] encodedMixed = new byte[EnBin.Length - 1 - 2 - 4 - mapLength];
          input.Read(encodedMixed, 0, encodedMixed.Length);
          byte[] mixedBytes = BinHex.BytesXor(key, encodedMixed);
          StringBuilder layout = new StringBuilder();
          StringBuilder digits = new StringBuilder();
          // Digits pile up until a letter, which emits that many '0's and then a '1'. For example,
          // map "2C0A" gives layout "0011". A letter with no digits before it makes
          // Convert.ToInt32 throw, and that entry adds nothing.
          foreach (char ch in map)
          {
            if (ch >= '0' && ch <= '9')
            {
              digits.Append(ch);
            }
            else
            {
              string countText = digits.ToString();
              try
              {
                int zeroCount = Convert.ToInt32(countText);
                if (zeroCount > 0)
                  layout.Append(new string('0', zeroCount));
                layout.Append('1');
              }
              catch
              {
              }
              digits = new StringBuilder();
            }
          }
          // Puts back the trailing cipher positions that Encrypt leaves out of the map.
          if (layout.Length < mixedBytes.Length)
            layout.Append(new string('0', mixedBytes.Length - layout.Length));
          string layoutText = layout.ToString();
          if (mixedBytes.Length == layoutText.Length)
          {
            List<byte> keyMaterial = new List<byte>();
            List<byte> cipherData = new List<byte>();
            for (int index = 0; index < layoutText.Length; ++index)
            {
              if (layoutText[index] == '1')
                keyMaterial.Add(mixedBytes[index]);
              else
                cipherData.Add(mixedBytes[index]);
            }
            byte[] keyMaterialBytes = keyMaterial.ToArray();
            byte[] cipherBytes = cipherData.ToArray();
            if (keyMaterialBytes != null && keyMaterialBytes.Length == 32)
            {
              // The first 16 bytes are the IV and the next 16 the key, matching the order in
              // Encrypt.
              byte[] iv = new byte[16];
              byte[] keyBytes = new byte[16];
              Array.Copy(keyMaterialBytes, 0, iv, 0, 16);
              Array.Copy(keyMaterialBytes, 16, keyBytes, 0, 16);
              Rijndael rijndael = Rijndael.Create();
              rijndael.BlockSize = 128;
              rijndael.FeedbackSize = 128;
              rijndael.KeySize = 128;
              rijndael.Mode = CipherMode.CBC;
              rijndael.Padding = PaddingMode.ISO10126;
              rijndael.IV = iv;
              rijndael.Key = keyBytes;
              // The buffer is sized to the ciphertext, so it includes room for the padding. A
              // 5-byte plaintext yields 16 bytes here, which are then trimmed to the header's data
              // length of 5.
              byte[] plain = new byte[cipherBytes.Length];
              using (MemoryStream cipherStream = new MemoryStream(cipherBytes))
              {
                using (CryptoStream cryptoStream = new CryptoStream(cipherStream, rijndael.CreateDecryptor(), CryptoStreamMode.Read))
                  cryptoStream.Read(plain, 0, plain.Length);
              }
              if (plain.Length > dataLength)
              {
                byte[] trimmed = new byte[dataLength];
                Array.Copy(plain, 0, trimmed, 0, dataLength);
                plain = trimmed;
              }
              return plain;
            }
          }
          return new byte[0];
        }
      }
      catch
      {
        return new byte[0];
      }
    }
  }
}
