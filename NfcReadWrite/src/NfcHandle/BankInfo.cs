using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace NfcReadWrite.NfcHandle
{
    /// <summary>
    /// one bank info to be written in NFC
    /// </summary>
    public class BankInfo
    {
        /// <summary>
        /// Start address of the record as given by the caller; within this class it is only stored
        /// and printed in hex by CrcResult and the factory logs.
        /// </summary>
        public int Address
        {
            get;
            set;
        }

        public int Length
        {
            get;
            set;
        }

        public Byte[] Content
        {
            get;
            set;
        }

        /// <summary>
        /// Record index stored big-endian just before the CRC; CrcResult narrows it to 16 bits, and
        /// a stored value of 0xFFFF makes the factories return null instead of an object.
        /// </summary>
        public int Index
        {
            get;
            set;
        }

        /// <summary>
        /// Bank number, used in this class only in console, log and exception messages.
        /// </summary>
        public int BankNo
        {
            get;
            set;
        }

        /// <summary>
        /// Flag carried through from the factories and the constructor; no method in this class
        /// reads it.
        /// </summary>
        public bool NeedWriteAll
        {
            get;
            set;
        }

        /// <summary>
        /// Sixteen-entry lookup table for Crc16, which feeds each byte as two 4-bit halves and
        /// indexes this table with a 4-bit value, so the table must keep exactly 16 entries.
        /// </summary>
        public static readonly ushort[] crc_ta = new ushort[]
        {
             0x0000,0x1021,0x2042,0x3063,0x4084,0x50a5,0x60c6,0x70e7,
             0x8108,0x9129,0xa14a,0xb16b,0xc18c,0xd1ad,0xe1ce,0xf1ef
        };

        /// <summary>
        /// Builds Content followed by Index as two big-endian bytes and returns Crc16 over that
        /// buffer. This is the same span the factories verify, so Content + index + this CRC
        /// (big-endian) forms a record that CreatBankInfor accepts, as long as Index is not 0xFFFF.
        /// Every read of the property also prints the bank number, the address and the buffer in
        /// hex to the console.
        /// </summary>
        public UInt16 CrcResult
        {
            get
            {
                byte[] content = new byte[Content.Length + 2];
                Array.Copy(Content, 0, content, 0, Content.Length);
                // HostToNetworkOrder on a short followed by GetBytes yields the big-endian bytes,
                // so Index 0x0102 is appended as 01 02; larger ints keep only their low 16 bits
                // through the short cast.
                byte[] index = BitConverter.GetBytes(System.Net.IPAddress.HostToNetworkOrder((short)Index));
                Array.Copy(index, 0, content, Content.Length, 2);

                Console.WriteLine("bank no = " + BankNo + " Address = " + Address.ToString("X"));
                for (int i = 0; i < content.Length; i++)
                {
                    string myByte = string.Format("{0:X2}", content[i]);
                    Console.Write(myByte + " ");
                }
                Console.WriteLine(" ");

                return Crc16(content, content.Length);
            }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public BankInfo(byte[] content, int address, int length, int index, int bank, bool needWriteAll = false)
        {
            // Keeps the caller's array reference rather than a copy, so later Write* calls change
            // that same array; length is stored as given and is not checked against
            // content.Length.
            this.Content = content;
            this.Address = address;
            this.Length = length;
            this.Index = index;
            this.BankNo = bank;
            this.NeedWriteAll = needWriteAll;
        }

        /// <summary>
        /// Parses decimal text and stores it big-endian in two bytes at address: "4660" (0x1234) at
        /// address 2 sets Content[2]=0x12 and Content[3]=0x34. The range check runs before parsing,
        /// and Convert.ToUInt16 throws on non-numeric text or values outside 0..65535.
        /// </summary>
        public void WriteUInt16Value(string value, int address)
        {
            if (address + 2 > Content.Length)
            {
                throw new ArgumentOutOfRangeException("WriteUInt16Value bank" + BankNo + " Address " + address.ToString() + "Content Out of Range ");
            }

            UInt16 temp = Convert.ToUInt16(value);
            // The Int16 cast keeps the bit pattern, so values above 32767 still come out as the
            // correct two bytes after the swap.
            byte[] tempArray = BitConverter.GetBytes(System.Net.IPAddress.HostToNetworkOrder((Int16)temp));
            Array.Copy(tempArray, 0, Content, address, 2);
        }
        /// <summary>
        /// Same two-byte big-endian layout as WriteUInt16Value for signed text in -32768..32767;
        /// "-2" is stored as FF FE.
        /// </summary>
        public void WriteInt16Value(string value, int address)
        {
            if (address + 2 > Content.Length)
            {
                throw new ArgumentOutOfRangeException("WriteInt16Value bank" + BankNo + " Address " + address.ToString() + "Content Out of Range ");
            }

            short temp = Convert.ToInt16(value);
            byte[] tempArray = BitConverter.GetBytes(System.Net.IPAddress.HostToNetworkOrder((temp)));
            Array.Copy(tempArray, 0, Content, address, 2);
        }
        /// <summary>
        /// Stores an unsigned 32-bit decimal value as four big-endian bytes; "305419896"
        /// (0x12345678) at address 0 gives 12 34 56 78.
        /// </summary>
        public void WriteUIntValue(string value, int address)
        {
            if (address + 4 > Content.Length)
            {
                throw new ArgumentOutOfRangeException("WriteUIntValue bank" + BankNo + " Address " + address.ToString() + "Content Out of Range ");
            }

            uint temp = Convert.ToUInt32(value);
            byte[] tempArray = BitConverter.GetBytes(System.Net.IPAddress.HostToNetworkOrder((Int32)temp));
            Array.Copy(tempArray, 0, Content, address, 4);
        }
        /// <summary>
        /// Signed counterpart of WriteUIntValue with the same four-byte big-endian layout.
        /// </summary>
        public void WriteIntValue(string value, int address)
        {
            if (address + 4 > Content.Length)
            {
                throw new ArgumentOutOfRangeException("WriteIntValue bank" + BankNo + " Address " + address.ToString() + "Content Out of Range ");
            }

            int temp = Convert.ToInt32(value);
            byte[] tempArray = BitConverter.GetBytes(System.Net.IPAddress.HostToNetworkOrder((temp)));
            Array.Copy(tempArray, 0, Content, address, 4);
        }

        /// <summary>
        /// Writes one byte parsed from decimal text in 0..255; only the upper bound of address is
        /// checked.
        /// </summary>
        public void WriteByteValue(string value, int address)
        {
            if (address >= Content.Length)
            {
                throw new ArgumentOutOfRangeException("WriteByteValue bank" + BankNo + " Address " + address.ToString() + "Content Out of Range ");
            }
            Content[address] = Convert.ToByte(value);
        }
        /// <summary>
        /// Sets bit bitIndex of the byte at address when value is "1" and clears it for any other
        /// text. If the byte now in Content equals AllbyteFromEECRCRight, the change is applied to
        /// that byte. Otherwise it is applied to AllbyteFromEECRCRight, which replaces the
        /// differing byte, and the mismatch is logged through NFCRWHandle.saveLog. Example: 0x01
        /// with bitIndex 3 and "1" gives 0x09, and "0" on 0x09 gives 0x01. A bitIndex of 8 or more
        /// makes Convert.ToByte throw OverflowException.
        /// </summary>
        public void WriteBitValue(string value, int address, int bitIndex, byte AllbyteFromEECRCRight)
        {
            if (address >= Content.Length)
            {
                throw new ArgumentOutOfRangeException("WriteBitValue bank" + BankNo + " Address " + address.ToString() + "Content Out of Range ");
            }
            byte NotNeedCRC = Content[address];
            if (NotNeedCRC == AllbyteFromEECRCRight)
            {
                
                // ~ promotes the byte mask to int, and the final byte cast keeps the low 8 bits,
                // so only the chosen bit changes.
                byte newValue = (byte)(string.Equals(value, "1") ? NotNeedCRC | Convert.ToByte(Math.Pow(2, bitIndex)) :
                  NotNeedCRC & ~Convert.ToByte(Math.Pow(2, bitIndex)));
  
                Content[address] = newValue;
            }
            else
            {
                byte newValue = (byte)(string.Equals(value, "1") ? AllbyteFromEECRCRight | Convert.ToByte(Math.Pow(2, bitIndex)) :
               AllbyteFromEECRCRight & ~Convert.ToByte(Math.Pow(2, bitIndex)));

                Content[address] = newValue;
                NFCRWHandle.saveLog("WriteBitValue bank" + BankNo + " Address " + address.ToString() + "ContentWithoutCRC "+NotNeedCRC+ " is different from  the ContentWithCRC "+AllbyteFromEECRCRight);
            }
        }

        /// <summary>
        /// Encodes value as ASCII into a fixed field of length bytes at address. Longer text is cut
        /// to length and shorter text is padded with zero bytes, so "AB" with length 4 writes 41 42
        /// 00 00. Encoding.ASCII turns non-ASCII characters into '?', which ReadStringValue later
        /// trims from the ends.
        /// </summary>
        public void WriteStringValue(string value, int address, int length)
        {
            if (address + length > Content.Length)
            {
                throw new ArgumentOutOfRangeException("WriteStringValue bank" + BankNo + " Address " + address.ToString() + "Content Out of Range ");
            }

            byte[] strByte = Encoding.ASCII.GetBytes(value);
            if (strByte.Length > length)
            {
                Array.Copy(strByte, 0, Content, address, length);
            }
            else
            {
                // The zero-filled buffer makes the padding overwrite any bytes left in the field
                // by a longer earlier string.
                Byte[] tmp = new Byte[length];
                Array.Copy(strByte, 0, tmp, 0, strByte.Length);
                Array.Copy(tmp, 0, Content, address, length);
            }
        }

        /// <summary>
        /// 从字符串转换成写入的二进制内容 
        /// "11 22 33 00 00 00 00  00 01" -> byte[]
        /// </summary>
        /// <param name="text"></param>
        private byte[] GetContentFromString(string text)
        {
            // Splits tokens on single spaces, and each token may hold several bytes as hex pairs,
            // so "1122 33" gives 11 22 33. Doubled spaces produce empty tokens that add nothing,
            // an odd-length token throws, and blank text returns null.
            string atext = text.Trim();
            if (string.IsNullOrEmpty(atext) || string.IsNullOrWhiteSpace(atext))
            {
                return null;
            }

            string[] lines = atext.Split(' ');
            List<byte> byteList = new List<byte>();
            foreach (string lin in lines)
            {
                if (lin.Length % 2 != 0)
                {
                    throw new Exception("Wrong Byte Array Format");
                }

                for (int i = 0; i < lin.Length; i += 2)
                {
                    // Convert.ToByte with base 16 throws FormatException on any pair that is not
                    // hex.
                    Byte temp = Convert.ToByte(lin.Substring(i, 2), 16);
                    byteList.Add(temp);
                }
            }

            return byteList.ToArray();
        }



        /// <summary>
        /// Copies the parsed bytes of a space-separated hex string to address. For blank text
        /// GetContentFromString returns null, so reading strByteArray.Length throws
        /// NullReferenceException before any byte changes.
        /// </summary>
        public void WriteByteArrayValue(string value, int address)
        {
            byte[] strByteArray = GetContentFromString(value);
            if (address + strByteArray.Length > Content.Length)
            {
                throw new ArgumentOutOfRangeException("WriteByteValue bank" + BankNo + " Address " + address.ToString() + "Content Out of Range ");
            }
            Array.Copy(strByteArray, 0, Content, address, strByteArray.Length);
        }

        /// <summary>
        /// Reads two bytes at address as a big-endian unsigned value, so bytes 12 34 return 0x1234.
        /// The Int16 cast keeps the bit pattern, so values above 0x7FFF come back unchanged after
        /// the UInt16 cast.
        /// </summary>
        public UInt16 ReadUInt16Value(int address)
        {

            if (address + 2 > Content.Length)
            {
                throw new ArgumentOutOfRangeException("ReadUIntValue bank" + BankNo + " Address " + address.ToString() + "Content Out of Range ");
            }

            UInt16 temp = (UInt16)System.Net.IPAddress.NetworkToHostOrder((Int16)BitConverter.ToUInt16(Content, address));
            return temp;
        }

        /// <summary>
        /// Reads four big-endian bytes as an unsigned value; the Int32 round trip keeps values
        /// above 0x7FFFFFFF intact.
        /// </summary>
        public UInt32 ReadUInt32Value(int address)
        {

            if (address + 4 > Content.Length)
            {
                throw new ArgumentOutOfRangeException("ReadUInt32Value bank" + BankNo + " Address " + address.ToString() + "Content Out of Range ");
            }

            UInt32 temp = (UInt32)System.Net.IPAddress.NetworkToHostOrder((Int32)BitConverter.ToUInt32(Content, address));
            return temp;
        }

        /// <summary>
        /// Signed two-byte big-endian read; bytes FF FE return -2.
        /// </summary>
        public Int16 ReadInt16Value(int address)
        {
            if (address + 2 > Content.Length)
            {
                throw new ArgumentOutOfRangeException("WriteInt16Value bank" + BankNo + " Address " + address.ToString() + "Content Out of Range ");
            }

            Int16 temp = (Int16)System.Net.IPAddress.NetworkToHostOrder((BitConverter.ToInt16(Content, address)));
            return temp;
        }
        /// <summary>
        /// Four-byte big-endian unsigned read, returning the same result as ReadUInt32Value for the
        /// same address.
        /// </summary>
        public UInt32 ReadUIntValue(int address)
        {
            if (address + 4 > Content.Length)
            {
                throw new ArgumentOutOfRangeException("ReadUIntValue bank" + BankNo + " Address " + address.ToString() + "Content Out of Range ");
            }

            UInt32 temp = (UInt32)System.Net.IPAddress.NetworkToHostOrder((Int32)(BitConverter.ToUInt32(Content, address)));
            return temp;
        }
        /// <summary>
        /// Signed four-byte big-endian read, the inverse of WriteIntValue.
        /// </summary>
        public int ReadIntValue(int address)
        {
            if (address + 4 > Content.Length)
            {
                throw new ArgumentOutOfRangeException("ReadIntValue bank" + BankNo + " Address " + address.ToString() + "Content Out of Range ");
            }

            int temp = System.Net.IPAddress.NetworkToHostOrder(BitConverter.ToInt32(Content, address));
            return temp;
        }

        /// <summary>
        /// Returns the raw byte; only address &gt;= Content.Length is rejected here.
        /// </summary>
        public byte ReadByteValue(int address)
        {
            if (address >= Content.Length)
            {
                throw new ArgumentOutOfRangeException("ReadByteValue bank" + BankNo + " Address " + address.ToString() + "Content Out of Range ");
            }
            return Content[address];
        }

        /// <summary>
        /// Decodes MaxLength bytes as ASCII, then removes zero bytes from both ends and then '?'
        /// from both ends, so 41 42 3F 00 reads back as "AB". Bytes above 0x7F decode to '?' and
        /// are dropped only when they sit at an end.
        /// </summary>
        public string ReadStringValue(int address, int MaxLength)
        {
            if (address + MaxLength > Content.Length)
            {
                throw new ArgumentOutOfRangeException("ReadStringValue bank" + BankNo + " Address " + address.ToString() + "Content Out of Range ");
            }

            byte[] strByte = new byte[MaxLength];
            Array.Copy(Content, address, strByte, 0, strByte.Length);
            return Encoding.ASCII.GetString(strByte).Trim('\0').Trim('?');
        }
        /// <summary>
        /// Returns a new array copied from Content, so changing the result does not touch the
        /// record.
        /// </summary>
        public byte[] ReadByteArrayValue(int address, int length)
        {
            if (address + length > Content.Length)
            {
                throw new ArgumentOutOfRangeException("ReadStringValue bank" + BankNo + " Address " + address.ToString() + "Content Out of Range ");
            }

            byte[] temp = new byte[length];
            Array.Copy(Content, address, temp, 0, temp.Length);
            return temp;
        }

        /// <summary>
        /// 读取到数据之后，构造一个BankInfo
        /// </summary>
        /// <param name="dataArray">读取到的数据数组</param>
        /// <param name="bankNo"> 当前日志在Bank里的总编号，如keyBank内的日志总编号</param>
        /// <param name="address"> 起始地址</param>
        /// <param name="needWriteAll"> 是否强制全部写入</param>
        /// <returns> 根据所读取数据构造生成的BankInfo对象</returns>
        public static BankInfo CreatBankInfor(Byte[] dataArray, int bankNo, int address, bool needWriteAll = false)
        {
            if (dataArray == null)
            {
                throw new ArgumentNullException("CreatBankInfor  data array is null");
            }

            // dataArray holds the payload, then a two-byte big-endian index, then a two-byte
            // big-endian CRC over payload and index. For an 8-byte array the CRC covers bytes
            // 0..5, the check value is bytes 6..7, the index is bytes 4..5, and Content gets 4
            // bytes.
            int length = dataArray.Length;
            // At least five bytes are required, so the payload holds one byte or more.
            if (dataArray.Length <= 4)
            {
                throw new ArgumentOutOfRangeException("CreatBankInfor dataArray.Length=" + dataArray.Length + "length " + length);
            }

            UInt16 crcResult = Crc16(dataArray, length - 2);
            UInt16 crcCheck = (UInt16)System.Net.IPAddress.NetworkToHostOrder((Int16)(BitConverter.ToUInt16(dataArray, length - 2)));
            // On a CRC mismatch the bytes are dumped to the console and null is returned, so
            // callers get null, not an exception, for such a record.
            if (crcResult != crcCheck)
            {
                Console.WriteLine("start read ");
                Console.WriteLine("bank no = " + bankNo + " address = " + address.ToString("X"));
                Console.WriteLine("crcResult = " + crcResult.ToString("X") + " crcCheck = " + crcCheck.ToString("X"));
                for (int j = 0; j < length - 2; j++)
                {
                    string myByte = string.Format("{0:X2}", dataArray[j]);
                    Console.Write(myByte + " ");
                }
                Console.WriteLine(" ");
                Console.WriteLine("finish read ");
                return null;
            }

            UInt16 index = (UInt16)System.Net.IPAddress.NetworkToHostOrder((Int16)(BitConverter.ToUInt16(dataArray, length - 4)));

            // An index of 0xFFFF also yields null, even when the CRC matched.
            if (index == 0xFFFF)
            {
                return null;
            }

            // Content receives a copy of the payload only, so later writes do not change
            // dataArray.
            byte[] content = new byte[length - 4];
            Array.Copy(dataArray, 0, content, 0, content.Length);
            return new BankInfo(content, address, length - 4, index, bankNo, needWriteAll);
        }

        /// <summary>
        /// Parses the same layout as CreatBankInfor but accepts the record whatever its CRC bytes
        /// hold, since crcResult and crcCheck are never compared; only a 0xFFFF index returns null.
        /// </summary>
        public static BankInfo CreatBankInforWithoutCRCCheck(Byte[] dataArray, int bankNo, int address, bool needWriteAll = false)
        {
            if (dataArray == null)
            {
                throw new ArgumentNullException("CreatBankInfor  data array is null");
            }

            int length = dataArray.Length;

            if (dataArray.Length <= 4)
            {
                throw new ArgumentOutOfRangeException("CreatBankInfor dataArray.Length=" + dataArray.Length + "length " + length);
            }

            UInt16 crcResult = Crc16(dataArray, length - 2);
            UInt16 crcCheck = (UInt16)System.Net.IPAddress.NetworkToHostOrder((Int16)(BitConverter.ToUInt16(dataArray, length - 2)));

            UInt16 index = (UInt16)System.Net.IPAddress.NetworkToHostOrder((Int16)(BitConverter.ToUInt16(dataArray, length - 4)));

            if (index == 0xFFFF)
            {
                return null;
            }

            byte[] content = new byte[length - 4];
            Array.Copy(dataArray, 0, content, 0, content.Length);
            return new BankInfo(content, address, length - 4, index, bankNo, needWriteAll);
        }

        /// <summary>
        /// Overload that also reports the parsed index through bankIndex. On a CRC mismatch
        /// bankIndex keeps the caller's value. With a 0xFFFF index, 65535 is written to bankIndex
        /// before null is returned.
        /// </summary>
        public static BankInfo CreatBankInfor(Byte[] dataArray, int bankNo, int address, ref int bankIndex, bool needWriteAll = false)
        {
            if (dataArray == null)
            {
                throw new ArgumentNullException("CreatBankInfor  data array is null");
            }

            int length = dataArray.Length;
            if (dataArray.Length <= 4)
            {
                throw new ArgumentOutOfRangeException("CreatBankInfor dataArray.Length=" + dataArray.Length + "length " + length);
            }

            UInt16 crcResult = Crc16(dataArray, length - 2);
            UInt16 crcCheck = (UInt16)System.Net.IPAddress.NetworkToHostOrder((Int16)(BitConverter.ToUInt16(dataArray, length - 2)));
            
            if (crcResult != crcCheck)
            {
                Console.WriteLine("start read ");
                Console.WriteLine("bank no = " + bankNo + " address = " + address.ToString("X"));
                Console.WriteLine("crcResult = " + crcResult.ToString("X") + " crcCheck = " + crcCheck.ToString("X"));
                for (int j = 0; j < length - 2; j++)
                {
                    string myByte = string.Format("{0:X2}", dataArray[j]);
                    Console.Write(myByte + " ");
                }
                Console.WriteLine(" ");
                Console.WriteLine("finish read ");
                return null;
            }

            // The UInt16 cast keeps the result in 0..65535 before it widens to int, so the 0xFFFF
            // test below can match; a raw short would give -1.
            bankIndex = (UInt16)System.Net.IPAddress.NetworkToHostOrder((Int16)(BitConverter.ToUInt16(dataArray, length - 4)));
            if (bankIndex == 0xFFFF)
            {
                return null;
            }

            byte[] content = new byte[length - 4];
            Array.Copy(dataArray, 0, content, 0, content.Length);
            return new BankInfo(content, address, length - 4, bankIndex, bankNo, needWriteAll);
        }

        /// <summary>
        /// CRC-free variant of the ref overload: once the length check passes, bankIndex is set
        /// from bytes length-4..length-3, and only 0xFFFF returns null.
        /// </summary>
        public static BankInfo CreatBankInforWithoutCRCCheck(Byte[] dataArray, int bankNo, int address, ref int bankIndex, bool needWriteAll = false) {
            if (dataArray == null)
            {
                throw new ArgumentNullException("CreatBankInfor  data array is null");
            }

            int length = dataArray.Length;
            if (dataArray.Length <= 4)
            {
                throw new ArgumentOutOfRangeException("CreatBankInfor dataArray.Length=" + dataArray.Length + "length " + length);
            }

            UInt16 crcResult = Crc16(dataArray, length - 2);
            UInt16 crcCheck = (UInt16)System.Net.IPAddress.NetworkToHostOrder((Int16)(BitConverter.ToUInt16(dataArray, length - 2)));

            bankIndex = (UInt16)System.Net.IPAddress.NetworkToHostOrder((Int16)(BitConverter.ToUInt16(dataArray, length - 4)));
            if (bankIndex == 0xFFFF)
            {
                return null;
            }

            byte[] content = new byte[length - 4];
            Array.Copy(dataArray, 0, content, 0, content.Length);
            return new BankInfo(content, address, length - 4, bankIndex, bankNo, needWriteAll);
        }

        /// <summary>
        /// Computes a 16-bit table-driven CRC over the first len bytes of content, starting from 0
        /// and feeding each byte high nibble first. Each step saves the top four bits of crc,
        /// shifts crc left by four, and XORs in the table entry chosen by those bits XOR the
        /// nibble. len 0 returns 0, and len beyond content.Length throws IndexOutOfRangeException.
        /// </summary>
        public static UInt16 Crc16(byte[] content, int len)
        {
            UInt16 crc;
            byte da;
            {
                int i = 0;
                crc = 0;
                while (len-- != 0)
                {
                    da = (byte)(crc >> 12);
                    // Compound shift on a UInt16 keeps only 16 bits, dropping the four bits
                    // already saved in da.
                    crc <<= 4;
                    crc ^= BankInfo.crc_ta[da ^ (content[i] / 16)];
                    da = (byte)(crc >> 12);
                    crc <<= 4;
                    crc ^= BankInfo.crc_ta[da ^ (content[i] & 0x0F)];
                    i++;
                }
            }

            return crc;

        }

        /// <summary>
        /// Parses pairs of hex characters into bytes, up to maxLength bytes. Null or empty text
        /// becomes one 0x00 byte, and an odd trailing character is ignored, so "ABC" gives AB. A
        /// non-hex pair throws FormatException.
        /// </summary>
        public static byte[] HexToByte(String hexString, int maxLength = 0xFFFF)
        {
            if (String.IsNullOrEmpty(hexString))
            {
                hexString = "00";
            }
            int len = hexString.Length / 2;
            if (len > maxLength)
            {
                len = maxLength;
            }
            byte[] theByte = new byte[len];
            for (int i = 0; i < theByte.Length; ++i) theByte[i] = System.Convert.ToByte(hexString.Substring(i * 2, 2), 16);
            return theByte;
        }
    }
}
