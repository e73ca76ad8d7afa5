/*
 * Keeps a trial start date and a registration code as DES-encrypted binary values under one
 * LocalMachine registry subkey, and checks them. Encrypt, Decrypt and DecryptToBytes share one
 * fixed key and IV, so what WriteRegEncrypted or WriteReg() stores can be read back through
 * ReadReg and ReadRegBytes. DaysRemaining decrypts the stored date to count down a 15-day period,
 * while IsRegistered and Register pass the stored or supplied code to IsValidCode, a digit-sum
 * checksum test. Until WriteReg() has stored mb1, DaysRemaining returns -1.
 */
using System;
using System.Text;
using System.Security.Cryptography;
using System.IO;
using Microsoft.Win32;
using System.Security.Permissions;

namespace DrawingBoard
{
    class EncryptionTest
    {
        public EncryptionTest()
        {
        }

        /// <summary>
        /// Writes the UTF-8 bytes through a DES encryptor into a memory stream; closing the
        /// CryptoStream before ToArray flushes the final padded block, so reading the array earlier
        /// would lose it.
        /// </summary>
        public static Byte[] Encrypt(String plaintextString)
        {
            UTF8Encoding textConverter = new UTF8Encoding();
            Byte[] plaintextBytes = textConverter.GetBytes(plaintextString);
            // DES takes an 8-byte key and IV, so each string assigned below must encode to exactly
            // 8 UTF-8 bytes or the setter throws.
            SymmetricAlgorithm des = DES.Create();
            des.Key = textConverter.GetBytes("KEY_HERE");
            des.IV = textConverter.GetBytes("IV_HERE_");
            MemoryStream memoryStream = new MemoryStream();

            CryptoStream cryptStream = new CryptoStream(memoryStream, des.CreateEncryptor(), CryptoStreamMode.Write);
            cryptStream.Write(plaintextBytes, 0, plaintextBytes.Length);
            cryptStream.Close();
            Byte[] encryptedBytes = memoryStream.ToArray();
            memoryStream.Close();
            des.Clear();
            return encryptedBytes;
        }

        /// <summary>
        /// Null input yields an empty string. The buffer is as long as the ciphertext, which
        /// padding makes longer than the plaintext, so its tail stays zero and ReadReg trims those
        /// NUL characters.
        /// </summary>
        public static String Decrypt(Byte[] encryptedTextBytes)
        {
            if (encryptedTextBytes == null)
                return "";
            UTF8Encoding textConverter = new UTF8Encoding();
            SymmetricAlgorithm des = DES.Create();
            des.Key = textConverter.GetBytes("KEY_HERE");
            des.IV = textConverter.GetBytes("IV_HERE_");
            MemoryStream memoryStream = new MemoryStream(encryptedTextBytes);

            CryptoStream cryptStream = new CryptoStream(memoryStream, des.CreateDecryptor(), CryptoStreamMode.Read);
            Byte[] plaintextBytes = new Byte[encryptedTextBytes.Length];
            cryptStream.Read(plaintextBytes, 0, encryptedTextBytes.Length);
            cryptStream.Close();
            memoryStream.Close();
            return textConverter.GetString(plaintextBytes);
        }

        /// <summary>
        /// Like Decrypt but returns the raw buffer, trailing zero bytes included; IsValidCode uses
        /// the first zero to find where the code ends.
        /// </summary>
        public static Byte[] DecryptToBytes(Byte[] encryptedTextBytes)
        {
            if (encryptedTextBytes == null)
                return null;
            UTF8Encoding textConverter = new UTF8Encoding();
            SymmetricAlgorithm des = DES.Create();
            des.Key = textConverter.GetBytes("KEY_HERE");
            des.IV = textConverter.GetBytes("IV_HERE_");
            MemoryStream memoryStream = new MemoryStream(encryptedTextBytes);

            CryptoStream cryptStream = new CryptoStream(memoryStream, des.CreateDecryptor(), CryptoStreamMode.Read);
            Byte[] plaintextBytes = new Byte[encryptedTextBytes.Length];
            cryptStream.Read(plaintextBytes, 0, encryptedTextBytes.Length);
            cryptStream.Close();
            memoryStream.Close();
            return plaintextBytes;
        }

        /// <summary>
        /// Stores the current date as a current-culture short date string in mb1, an encrypted
        /// marker text in mb2, and a fixed byte string, unencrypted, under test.
        /// </summary>
        public static void WriteReg()
        {
            Byte[] dateBytes = Encrypt(DateTime.Now.ToShortDateString());
            // CreateSubKey opens the subkey if it exists and creates it otherwise.
            RegistryKey mk =
                Registry.LocalMachine.CreateSubKey("SOFTWARE\\Brinorex\\MappingBoard");
            mk.SetValue("mb1", dateBytes, RegistryValueKind.Binary);

            dateBytes = Encrypt("Not registered");
            mk.SetValue("mb2", dateBytes, RegistryValueKind.Binary);
            UTF8Encoding textConverter = new UTF8Encoding();
            byte[] temp = textConverter.GetBytes("0123456789abcdefghijklmnopAB");
            mk.SetValue("test", temp, RegistryValueKind.Binary);
        }

        public static void WriteRegEncrypted(string keyString, string valueString)
        {
            
            Byte[] dateBytes = Encrypt(valueString);
            RegistryKey mk =
                Registry.LocalMachine.CreateSubKey("SOFTWARE\\Brinorex\\MappingBoard");

            mk.SetValue(keyString, dateBytes, RegistryValueKind.Binary);
        }


        /// <summary>
        /// Writes a fixed UTF-8 byte string, unencrypted, as the binary value named keyString.
        /// </summary>
        public static void WriteReg(string keyString, string valueString)
        {
            UTF8Encoding textConverter = new UTF8Encoding();
            byte[] temp = textConverter.GetBytes("0123456789abcdefghijklmnopAB");
            RegistryKey mk =
                Registry.LocalMachine.CreateSubKey("SOFTWARE\\Brinorex\\MappingBoard");

            mk.SetValue(keyString, temp, RegistryValueKind.Binary);
        }

        /// <summary>
        /// A missing value gives null, which Decrypt turns into an empty string; a value that is
        /// not binary makes the cast throw.
        /// </summary>
        public static String ReadReg(string value)
        {
            RegistryKey mk =
                Registry.LocalMachine.CreateSubKey("SOFTWARE\\Brinorex\\MappingBoard");
            return Decrypt((Byte[])mk.GetValue(value, null)).Trim(new Char[] { '\0' });
        }

        public static Byte[] ReadRegBytes(string value)
        {
            RegistryKey mk =
                Registry.LocalMachine.CreateSubKey("SOFTWARE\\Brinorex\\MappingBoard");
            return DecryptToBytes((Byte[])mk.GetValue(value, null));
        }

        /// <summary>
        /// The stored text has no time, so it parses as midnight: at noon six days later, midnight
        /// plus 15 days minus now is 8.5 days, returned as 8. It goes negative after the period
        /// ends.
        /// </summary>
        public static int DaysRemaining()
        {
            DateTime date;
            if (DateTime.TryParse(ReadReg("mb1"), out date))
                return date.AddDays(15.0).Subtract(DateTime.Now).Days;
            return -1;
        }

        /// <summary>
        /// A missing mb2 gives null, which makes IsValidCode throw internally and return false.
        /// </summary>
        public static bool IsRegistered()
        {
            Byte[] reg = ReadRegBytes("mb2");
            return IsValidCode(reg);
            
        }

        /// <summary>
        /// The plain UTF-8 code is checked first and only stored, encrypted, once valid;
        /// IsRegistered later sees it followed by the decrypted buffer's zero padding.
        /// </summary>
        public static bool Register(string regCode)
        {
            UTF8Encoding textConverter = new UTF8Encoding();
            byte[] temp = textConverter.GetBytes(regCode);
            if (IsValidCode(temp))
            {
                WriteRegEncrypted("mb2", regCode);
                return true;
            }

            return false;
        }

        /// <summary>
        /// The last two bytes before the first zero or the array end hold a checksum, one digit per
        /// byte as value mod 10; the sum of all earlier bytes mod 53 must equal it. For AB12 the
        /// sum is 65+66=131, mod 53 is 25, while bytes 49 and 50 give 9 and 0, so 90 fails. Null or
        /// too-short input throws and is caught as false.
        /// </summary>
        private static bool IsValidCode(byte[] regCode)
        {
            int regUsers = 0;

            try
            {
                //find the end of the code: the first zero or the end of the array
                int i = 0;
                while (i < regCode.Length)
                {
                    if (regCode[i] == 0)
                    {
                        //i is pointing at the zero so back up 2 bytes and then exit
                        i -= 2;
                        break;
                    }
                    i++;

                }

                //if we hit the end back up 2 bytes
                if (i == regCode.Length)
                    i -= 2;

                //i is now one past the last number byte so add up the digits
                int j;
                for (j = 0; j < i; j++)
                    regUsers += regCode[j];

                //j is now the index to the checksum digits which are held in the units positions
                int checksum = regCode[j++];
                int j1 = regCode[j];
                Math.DivRem(checksum, 10, out checksum);
                Math.DivRem(j1, 10, out j1);
                checksum = checksum * 10 + j1;

                //compare the restored checksum to the modulo calculation of the user count
                int checkCalc;
                // The remainder lies in 0 to 52, so valid checksums never exceed 52.
                Math.DivRem(regUsers, 53, out checkCalc);
                return (checkCalc == checksum);
            }
            catch
            {
                return false;
            }
        }

        public static string GenerateRegCode()
        {
            return "";

        }
    }
}
