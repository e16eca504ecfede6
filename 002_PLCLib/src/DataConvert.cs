/*
 * Static helpers that reinterpret PLC register data between bytes, 16-bit words, 32-bit double
 * words, float and double, plus signed and unsigned views, word-packed ASCII text and BCD. Most go
 * through BitConverter, so byte order follows the host: on a little-endian host, index 0 is the
 * least significant byte. Multiword values are assembled lowest word first. The reinterpreting
 * methods copy bits and never convert numerically. The BCD methods report values they cannot
 * represent by returning false rather than a partial result.
 */
using System;
using System.Data;
using System.Text;
using System.Windows.Forms;
using System.Security.Cryptography;

namespace PLCLib
{
    public class DataConvert
    {
        /// <summary>
        /// On a little-endian host, Byte2Word(0x34, 0x12) gives 0x1234. The result is signed, so
        /// (0xFF, 0xFF) gives -1.
        /// </summary>
        static public Int16 Byte2Word(byte LoByte, byte HiByte)
        {
            byte[] bt = { LoByte, HiByte };
            return BitConverter.ToInt16(bt, 0);
        }
        /// <summary>
        /// Bytes run from least to most significant on a little-endian host: (0x78, 0x56, 0x34,
        /// 0x12) gives 0x12345678.
        /// </summary>
        static public Int32 Byte2DoubleWord(byte LLoByte, byte LHiByte, byte HLoByte, byte HHiByte)
        {
            byte[] bt = { LLoByte, LHiByte, HLoByte, HHiByte };
            return BitConverter.ToInt32(bt, 0);
        }
        /// <summary>
        /// Reinterprets the four bytes as an IEEE 754 single; on a little-endian host, (0x00, 0x00,
        /// 0x80, 0x3F) gives 1.0f.
        /// </summary>
        static public float Byte2Single(byte LLoByte, byte LHiByte, byte HLoByte, byte HHiByte)
        {
            byte[] bt = { LLoByte, LHiByte, HLoByte, HHiByte };
            return BitConverter.ToSingle(bt, 0);
        }
        //Ex) FFFFH => FFH, FFH
        static public void Word2Byte(Int16 data, out Int32 LoByte, out Int32 HiByte)
        {
            // The shift works on the sign-extended promoted int, so the mask is needed. For data
            // -1 (FFFFH) the shift gives -1, and masking leaves 255 for both bytes. Word2Ascii
            // relies on these results being 0–255.
            LoByte = data & 0xFF;
            HiByte = (data >> 8) & 0xFF;
        }
        //Ex) FFFFH => FFH, FFH
        static public void Word2Byte(Int16 data, out short LoByte, out short HiByte)
        {
            LoByte = (short)(data & 0xFF);
            HiByte = (short)((data >> 8) & 0xFF);
        }
        //Ex) FFFFH => FFH, FFH
        static public void Word2Byte(Int16 data, out byte LoByte, out byte HiByte)
        {
            // Unlike the int and short overloads, this one uses BitConverter, so Lo and Hi follow
            // host byte order. The results agree with masking on little-endian hosts.
            byte[] bt;
            bt = BitConverter.GetBytes(data);
            LoByte = bt[0];
            HiByte = bt[1];
        }
        /// <summary>
        /// On a little-endian host, LoWord fills bits 0–15 and HiWord fills bits 16–31: (0x5678,
        /// 0x1234) gives 0x12345678.
        /// </summary>
        static public Int32 Word2DoubleWord(Int16 LoWord, Int16 HiWord)
        {
            byte[] btLo = BitConverter.GetBytes(LoWord);
            byte[] btHi = BitConverter.GetBytes(HiWord);
            byte[] bt = new byte[4];
            bt[0] = btLo[0];
            bt[1] = btLo[1];
            bt[2] = btHi[0];
            bt[3] = btHi[1];
            return BitConverter.ToInt32(bt, 0);
        }
        /// <summary>
        /// Uses the same byte layout as Word2DoubleWord, then reads it as a float: LoWord 0 and
        /// HiWord 0x3F80 give 1.0f.
        /// </summary>
        static public float Word2Single(Int16 LoWord, Int16 HiWord)
        {
            byte[] btLo = BitConverter.GetBytes(LoWord);
            byte[] btHi = BitConverter.GetBytes(HiWord);
            byte[] bt = new byte[4];
            bt[0] = btLo[0];
            bt[1] = btLo[1];
            bt[2] = btHi[0];
            bt[3] = btHi[1];
            return BitConverter.ToSingle(bt, 0);
        }
        /// <summary>
        /// Words run from least significant (LLoWord) to most significant (HHiWord); a double 1.0
        /// arrives as 0, 0, 0, 0x3FF0.
        /// </summary>
        static public double Word2Double(Int16 LLoWord, Int16 LHiWord, Int16 HLoWord, Int16 HHiWord)
        {
            byte[] btLLo = BitConverter.GetBytes(LLoWord);
            byte[] btLHi = BitConverter.GetBytes(LHiWord);
            byte[] btHLo = BitConverter.GetBytes(HLoWord);
            byte[] btHHi = BitConverter.GetBytes(HHiWord);
            byte[] bt = new byte[8];
            bt[0] = btLLo[0];
            bt[1] = btLLo[1];
            bt[2] = btLHi[0];
            bt[3] = btLHi[1];
            bt[4] = btHLo[0];
            bt[5] = btHLo[1];
            bt[6] = btHHi[0];
            bt[7] = btHHi[1];
            return BitConverter.ToDouble(bt, 0);
        }
        //Ex) FF00FFFFH => FFH, FFH, 00H, FFH
        static public byte[] DoubleWord2Byte(Int32 data)
        {
            // Returns a new four-byte array in host byte order.
            return BitConverter.GetBytes(data);
        }
        //Ex) FF00FFFFH => FFH, FFH, 00H, FFH
        static public void DoubleWord2Byte(Int32 data, out byte LLoByte, out byte LHiByte, out byte HLoByte, out byte HHiByte)
        {
            byte[] bt;
            bt = BitConverter.GetBytes(data);
            LLoByte = bt[0];
            LHiByte = bt[1];
            HLoByte = bt[2];
            HHiByte = bt[3];
        }
        //Ex) FF00FFFFH => FFH, FFH, 00H, FFH
        static public void DoubleWord2Byte(Int32 data, out short LLoByte, out short LHiByte, out short HLoByte, out short HHiByte)
        {
            byte[] bt;
            bt = BitConverter.GetBytes(data);
            LLoByte = bt[0];
            LHiByte = bt[1];
            HLoByte = bt[2];
            HHiByte = bt[3];
        }
        //Ex) FF00FFFFH => FFH, FFH, 00H, FFH
        static public void DoubleWord2Byte(Int32 data, out Int32 LLoByte, out Int32 LHiByte, out Int32 HLoByte, out Int32 HHiByte)
        {
            byte[] bt;
            bt = BitConverter.GetBytes(data);
            LLoByte = bt[0];
            LHiByte = bt[1];
            HLoByte = bt[2];
            HHiByte = bt[3];
        }
        /// <summary>
        /// Splits the bits with no range checks: 0x12345678 gives LoWord 0x5678 and HiWord 0x1234.
        /// A half with its top bit set comes back negative.
        /// </summary>
        static public void DoubleWord2Word(Int32 data, out Int16 LoWord, out Int16 HiWord)
        {
            byte[] bt;
            bt = BitConverter.GetBytes(data);
            LoWord = BitConverter.ToInt16(bt, 0);
            HiWord = BitConverter.ToInt16(bt, 2);
        }
        /// <summary>
        /// Unsigned input is split the same way: 0x80000000 gives LoWord 0 and HiWord -32768
        /// (8000H).
        /// </summary>
        static public void DoubleWord2Word(UInt32 data, out Int16 LoWord, out Int16 HiWord)
        {
            byte[] bt;
            bt = BitConverter.GetBytes(data);
            LoWord = BitConverter.ToInt16(bt, 0);
            HiWord = BitConverter.ToInt16(bt, 2);
        }
        /// <summary>
        /// This is bit reinterpretation, not numeric conversion: 0x3F800000 gives 1.0f, whereas
        /// (float)data would give 1065353216.0.
        /// </summary>
        static public float DoubleWord2Single(Int32 data)
        {
            byte[] bt = BitConverter.GetBytes(data);
            return BitConverter.ToSingle(bt, 0);
        }
        /// <summary>
        /// LoDWord supplies the lower 32 bits; 1.0 comes from LoDWord 0 and HiDWord 0x3FF00000.
        /// </summary>
        static public double DoubleWord2Double(Int32 LoDWord, Int32 HiDWord)
        {
            byte[] btLo = BitConverter.GetBytes(LoDWord);
            byte[] btHi = BitConverter.GetBytes(HiDWord);
            byte[] bt = new byte[8];
            bt[0] = btLo[0];
            bt[1] = btLo[1];
            bt[2] = btLo[2];
            bt[3] = btLo[3];
            bt[4] = btHi[0];
            bt[5] = btHi[1];
            bt[6] = btHi[2];
            bt[7] = btHi[3];
            return BitConverter.ToDouble(bt, 0);
        }
        /// <summary>
        /// Returns the four IEEE bytes, so on a little-endian host 1.0f gives 00H, 00H, 80H, 3FH.
        /// </summary>
        static public byte[] Single2Byte(float data)
        {
            return BitConverter.GetBytes(data);
        }
        static public void Single2Byte(float data, out byte LLoByte, out byte LHiByte, out byte HLoByte, out byte HHiByte)
        {
            byte[] bt;
            bt = BitConverter.GetBytes(data);
            LLoByte = bt[0];
            LHiByte = bt[1];
            HLoByte = bt[2];
            HHiByte = bt[3];
        }
        /// <summary>
        /// Inverse of Word2Single: 1.0f gives LoWord 0 and HiWord 0x3F80.
        /// </summary>
        static public void Single2Word(float data, out Int16 LoWord, out Int16 HiWord)
        {
            byte[] bt;
            bt = BitConverter.GetBytes(data);
            LoWord = BitConverter.ToInt16(bt, 0);
            HiWord = BitConverter.ToInt16(bt, 2);
        }
        /// <summary>
        /// Inverse of DoubleWord2Single: returns the raw bit pattern, so 1.0f gives 0x3F800000.
        /// </summary>
        static public Int32 Single2DoubleWord(float data)
        {
            byte[] bt = BitConverter.GetBytes(data);
            return BitConverter.ToInt32(bt, 0);
        }
        static public byte[] Double2Byte(double data)
        {
            return BitConverter.GetBytes(data);
        }
        /// <summary>
        /// Byte0 is the least significant byte on a little-endian host.
        /// </summary>
        static public void Double2Byte(double data, out byte Byte0, out byte Byte1, out byte Byte2, out byte Byte3, out byte Byte4, out byte Byte5, out byte Byte6, out byte Byte7)
        {
            byte[] bt;
            bt = BitConverter.GetBytes(data);
            Byte0 = bt[0];
            Byte1 = bt[1];
            Byte2 = bt[2];
            Byte3 = bt[3];
            Byte4 = bt[4];
            Byte5 = bt[5];
            Byte6 = bt[6];
            Byte7 = bt[7];
        }
        /// <summary>
        /// Inverse of Word2Double; the words come out lowest first.
        /// </summary>
        static public void Double2Word(double data, out Int16 LLoWord, out Int16 LHiWord, out Int16 HLoWord, out Int16 HHiWord)
        {
            byte[] bt;
            bt = BitConverter.GetBytes(data);
            LLoWord = BitConverter.ToInt16(bt, 0);
            LHiWord = BitConverter.ToInt16(bt, 2);
            HLoWord = BitConverter.ToInt16(bt, 4);
            HHiWord = BitConverter.ToInt16(bt, 6);
        }
        /// <summary>
        /// Inverse of DoubleWord2Double: 1.0 gives LoDWord 0 and HiDWord 0x3FF00000.
        /// </summary>
        static public void Double2DoubleWord(double data, out Int32 LoDWord, out Int32 HiDWord)
        {
            byte[] bt;
            bt = BitConverter.GetBytes(data);
            LoDWord = BitConverter.ToInt32(bt, 0);
            HiDWord = BitConverter.ToInt32(bt, 4);
        }
        /// <summary>
        /// Same bits, unsigned view: S2U((short)-1) gives 65535. The Int32 and Int64 overloads work
        /// the same way.
        /// </summary>
        static public UInt16 S2U(Int16 data)
        {
            byte[] bt = BitConverter.GetBytes(data);
            return BitConverter.ToUInt16(bt, 0);
        }
        static public UInt32 S2U(Int32 data)
        {
            byte[] bt = BitConverter.GetBytes(data);
            return BitConverter.ToUInt32(bt, 0);
        }
        static public UInt64 S2U(Int64 data)
        {
            byte[] bt = BitConverter.GetBytes(data);
            return BitConverter.ToUInt64(bt, 0);
        }
        /// <summary>
        /// Signed view of the same bits: U2S((ushort)0x9999) gives -26215. BIN2BCD uses this to
        /// return BCD patterns above 7FFFH in signed types.
        /// </summary>
        static public Int16 U2S(UInt16 data)
        {
            byte[] bt = BitConverter.GetBytes(data);
            return BitConverter.ToInt16(bt, 0);
        }
        static public Int32 U2S(UInt32 data)
        {
            byte[] bt = BitConverter.GetBytes(data);
            return BitConverter.ToInt32(bt, 0);
        }
        static public Int64 U2S(UInt64 data)
        {
            byte[] bt = BitConverter.GetBytes(data);
            return BitConverter.ToInt64(bt, 0);
        }
        /// <summary>
        /// Unpacks two characters per word, starting at data[StartIndex]; when fHiLo is true, the
        /// high byte is read first. It stops at the first zero byte, after CharNum characters, or
        /// at the end of data. With fHiLo false, {0x4241, 0x0043} gives "ABC". Because cnt is
        /// compared only after it is incremented, a CharNum of -1 or 0 never matches and means no
        /// limit.
        /// </summary>
        static public string Word2Ascii(Int16[] data, bool fHiLo, int StartIndex = 0, int CharNum = -1)
        {
            int i, j;
            int[] nidx = new int[2];
            int[] nbt = new int[2];
            StringBuilder sb = new StringBuilder(256);
            int cnt = 0;
            bool fEnd = false;

            // nidx maps reading order to nbt slots, where nbt[0] is the low byte and nbt[1] is the
            // high byte.
            if (fHiLo == true) {
                nidx[0] = 1;
                nidx[1] = 0;
            } else {
                nidx[0] = 0;
                nidx[1] = 1;
            }
            for (i = StartIndex; i < data.Length && !fEnd; i++) {
                Word2Byte(data[i], out nbt[0], out nbt[1]);
                for (j = 0; j <= 1; j++) {
                    // A zero byte ends the text, even in the middle of a word, and later words are
                    // not read.
                    if (nbt[nidx[j]] == 0) {
                        fEnd = true;
                        break;
                    }
                    // Each byte becomes a char code 0–255 directly, with no text encoding applied.
                    sb.Append((char)nbt[nidx[j]]);
                    cnt++;
                    if (cnt == CharNum) {
                        fEnd = true;
                        break;
                    }
                }
            }
            if (cnt == 0) return "";
            return sb.ToString(0, cnt);
        }
        /// <summary>
        /// Packs AscString into data from index 0, two characters per word, and returns the number
        /// of words written or -1 on error. When fHiLo is true, the first character of each pair
        /// goes in the high byte. Example with fHiLo false, "ABC" and MinCharNum 6: word0 is
        /// 0x4241, word1 is 0x0043 (cnt 4), then one zero word (cnt 6), so it returns 3. A data
        /// array that is too short, or a null string, ends in the catch and returns -1.
        /// </summary>
        static public int Ascii2Word(string AscString, bool fHiLo, int MinCharNum, ref Int16[] data)
        {
            int i, j, idx;
            int[] nbt = new int[2];
            byte[] bybt = new byte[2];
            idx = 0;
            int cnt = 0;

            if (fHiLo == true) {
                nbt[0] = 1;
                nbt[1] = 0;
            } else {
                nbt[0] = 0;
                nbt[1] = 1;
            }

            try {
                for (i = 0; i < AscString.Length; i++) {
                    j = AscString[i];
                    // A character above 255 does not fit a byte and aborts with -1; words already
                    // stored in data stay written.
                    if (j < 0 || j > 255) return - 1; //error return
                    if ((i & 0x01) == 0) {
                        bybt[nbt[0]] = (byte)j;
                        cnt++;
                    } else {
                        bybt[nbt[1]] = (byte)j;
                        cnt++;
                        data[idx] = Byte2Word(bybt[0], bybt[1]);
                        idx++;
                        // Clearing the pair buffer makes the partner byte of an odd trailing
                        // character zero.
                        bybt[0] = bybt[1] = 0;
                    }
                }
                // For an odd length, the last character is still in bybt, so it is flushed as its
                // own word, and cnt also counts its zero partner byte.
                if ((AscString.Length & 0x01) != 0) {
                    data[idx] = Byte2Word(bybt[0], bybt[1]);
                    idx++;
                    cnt++;
                }
                // Pads with whole zero words, two byte positions each, until at least MinCharNum
                // positions are filled; an odd MinCharNum therefore rounds up to a full word.
                while (MinCharNum > cnt) {
                    data[idx] = 0;
                    idx++;
                    cnt += 2;
                }
            } catch (Exception) {
                return -1; //error return
            }
            return idx;
        }
        /// <summary>
        /// Reads four nibbles from lowest to highest, each one a decimal digit: 0x1234 gives 1234.
        /// Any nibble above 9 returns false and leaves bin unchanged. A negative Int16 whose top
        /// nibble is 8 or 9 still decodes, giving 8000–9999.
        /// </summary>
        static public bool BCD2BIN(Int16 bcd, ref Int16 bin)
        {
            int i, j;
            double tmp = 0;

            for (i = 0; i < 4; i++) {
                j = bcd & 0xf;
                if (IsBCDDigit(j)) tmp += (Math.Pow(10, i) * j);
                else return false;
                bcd = (Int16)(bcd >> 4);
            }
            try {
                bin = (Int16)(Math.Round(tmp));
            } catch {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Unsigned form of the four-digit decode; 0x9999 gives 9999.
        /// </summary>
        static public bool BCD2BIN(UInt16 bcd, ref UInt16 bin)
        {
            int i, j;
            double tmp = 0;

            for (i = 0; i < 4; i++) {
                j = bcd & 0xf;
                if (IsBCDDigit(j)) tmp += (Math.Pow(10, i) * j);
                else return false;
                bcd = (UInt16)(bcd >> 4);
            }
            try {
                bin = (UInt16)(Math.Round(tmp));
            } catch {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Reads eight nibbles, so results go up to 99999999. Only eight nibbles are read, so the
        /// sign bits shifted in for negative input are never examined.
        /// </summary>
        static public bool BCD2BIN(Int32 bcd, ref Int32 bin)
        {
            int i, j;
            double tmp = 0;

            for (i = 0; i < 8; i++) {
                j = bcd & 0xf;
                if (IsBCDDigit(j)) tmp += (Math.Pow(10, i) * j);
                else return false;
                bcd = bcd >> 4;
            }
            try {
                bin = (Int32)(Math.Round(tmp));
            } catch {
                return false;
            }
            return true;
        }
        static public bool BCD2BIN(UInt32 bcd, ref UInt32 bin)
        {
            int i, j;
            double tmp = 0;

            for (i = 0; i < 8; i++) {
                j = (Int32)(bcd & 0xf);
                if (IsBCDDigit(j)) tmp += (Math.Pow(10, i) * j);
                else return false;
                bcd = bcd >> 4;
            }
            try {
                bin = (UInt32)(Math.Round(tmp));
            } catch {
                return false;
            }
            return true;
        }

        /// <summary>
        /// True only for nibble values 0 through 9.
        /// </summary>
        static private bool IsBCDDigit(int bcd)
        {
            if (bcd < 0 || bcd > 9) return false;
            return true;
        }

        /// <summary>
        /// Builds the BCD pattern one digit at a time, putting digit i into nibble i via 16^i: 1234
        /// gives 0x1234. If digits remain after four nibbles (10000 or more), it returns false
        /// without touching bcd. The pattern goes through U2S, so 9999 comes back as 0x9999, which
        /// is -26215.
        /// </summary>
        static public bool BIN2BCD(Int16 bin, ref Int16 bcd)
        {
            int i, j, k;
            double tmp = 0;

            try
            {
                k = bin;
                for (i = 0; i < 4; i++) {
                    j = k % 10;
                    tmp += Math.Pow(16, i) * j;
                    k = (int)(Math.Round(Math.Floor((decimal)k / 10)));
                    // Stopping once k reaches 0 leaves the higher nibbles zero, so the k != 0 test
                    // below fails only when there are more digits than nibbles.
                    if (k == 0) break;
                }
                if (k != 0) return false;
                bcd = U2S((UInt16)(Math.Round(tmp)));
            }
            catch
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Unsigned four-digit form: 9999 gives 0x9999 (39321), and 10000 returns false.
        /// </summary>
        static public bool BIN2BCD(UInt16 bin, ref UInt16 bcd)
        {
            int i, j, k;
            double tmp = 0;

            try {
                k = bin;
                for (i = 0; i < 4; i++) {
                    j = k % 10;
                    tmp += Math.Pow(16, i) * j;
                    k = (int)(Math.Round(Math.Floor((decimal)k / 10)));
                    if (k == 0) break;
                }
                if (k != 0) return false;
                bcd = (UInt16)(Math.Round(tmp));
            } catch {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Eight-digit form. Values from 80000000 upward produce patterns above 7FFFFFFFH, which
        /// U2S returns as negative Int32.
        /// </summary>
        static public bool BIN2BCD(Int32 bin, ref Int32 bcd)
        {
            int i, j, k;
            double tmp = 0;

            try {
                k = bin;
                for (i = 0; i < 8; i++) {
                    j = k % 10;
                    tmp += Math.Pow(16, i) * j;
                    k = (int)(Math.Round(Math.Floor((decimal)k / 10)));
                    if (k == 0) break;
                }
                if (k != 0) return false;
                bcd = U2S((UInt32)(Math.Round(tmp)));
            } catch {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Unsigned eight-digit form, using UInt32 arithmetic throughout.
        /// </summary>
        static public bool BIN2BCD(UInt32 bin, ref UInt32 bcd)
        {
            int i;
            UInt32 j;
            UInt32 k;
            double tmp = 0;

            try {
                k = bin;
                for (i = 0; i < 8; i++) {
                    j = k % 10;
                    tmp += Math.Pow(16, i) * j;
                    k = (UInt32)(Math.Round(Math.Floor((decimal)k / 10)));
                    if (k == 0) break;
                }
                if (k != 0) return false;
                bcd = (UInt32)(Math.Round(tmp));
            } catch {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Still limited to eight nibbles like the 32-bit overloads, so 123456789 returns false
        /// even though the types are 64-bit.
        /// </summary>
        static public bool BIN2BCD(Int64 bin, ref Int64 bcd)
        {
            int i;
            Int64 j;
            Int64 k;
            double tmp = 0;

            try {
                k = bin;
                for (i = 0; i < 8; i++) {
                    j = k % 10;
                    tmp += Math.Pow(16, i) * j;
                    k = (Int64)(Math.Round(Math.Floor((decimal)k / 10)));
                    if (k == 0) break;
                }
                if (k != 0) return false;
                bcd = (Int64)(Math.Round(tmp));
            } catch {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Has the same eight-nibble limit: 99999999 gives 0x99999999, and anything from 100000000
        /// up returns false.
        /// </summary>
        static public bool BIN2BCD(UInt64 bin, ref UInt64 bcd)
        {
            int i;
            UInt64 j;
            UInt64 k;
            double tmp = 0;

            try
            {
                k = bin;
                for (i = 0; i < 8; i++) {
                    j = k % 10;
                    tmp += Math.Pow(16, i) * j;
                    k = (UInt64)(Math.Round(Math.Floor((decimal)k / 10)));
                    if (k == 0) break;
                }
                if (k != 0) return false;
                bcd = (UInt64)(Math.Round(tmp));
            } catch {
                return false;
            }
            return true;
        }
    }

}
