/*
 * Drives an ST25R3911 reader through the native ST25R3911DISCOComm.dll and talks ISO 15693 to a
 * tag by building raw request frames. A single static Handle, obtained by CheckDriverConnect, is
 * shared by every call, so CheckDriverConnect must succeed before Inventory, reads or writes.
 * Inventory initialises ISO 15693 mode and reads the tag's IC reference byte to pick the chip
 * type. That chip type then decides the request flags and whether block numbers go out as one or
 * two bytes. ReadNFCData reads in chunks of up to 8 four-byte blocks with retries, and
 * WriteNFCData writes one block at a time, reading each back to compare and logging every step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;

namespace NfcReadWrite.NfcHandle
{
    public static class NFCST25R3911RWHandle
    {
        /// <summary>
        /// Native device handle; 0 means no reader is open. Shared by every call in this class.
        /// </summary>
        static int Handle = 0;
        /// <summary>
        /// Holds the last result from Inventory's initialise step or from the write and read-back
        /// exchanges; GetSystemInfo and ReadNFCData keep their results in locals instead.
        /// </summary>
        static ST25R3911ComError ErrorCode;

        /// <summary>
        /// Only read in this class: it is passed to iso15693Deinit after each read-back and checked
        /// by AntennaDisableRFField.
        /// </summary>
        static Boolean KeepRFOn = true;
        public const int readMaxBlockNumber = 8;
        public const int rwByteNum = 4;

        /// <summary>
        /// Passed as response_wait_time to every raw exchange in this class; its unit is whatever
        /// the DLL expects.
        /// </summary>
        const UInt16 _responseWaitTime = 100;

        [System.Runtime.InteropServices.DllImport("ST25R3911DISCOComm.dll", EntryPoint = "_GetST25R3911@0")]
        public static extern int GetST25R3911();
        [System.Runtime.InteropServices.DllImport("ST25R3911DISCOComm.dll", EntryPoint = "_ReleaseST25R3911@4")]
        public static extern void ReleaseST25R3911(int handle);

        [System.Runtime.InteropServices.DllImport("ST25R3911DISCOComm.dll", EntryPoint = "_antennaEnableRFField@8")]
        public static extern void antennaEnableRFField(int handle, bool on);

        [System.Runtime.InteropServices.DllImport("ST25R3911DISCOComm.dll", EntryPoint = "_antennaGetTriTre@12")]
        public static extern void antennaGetTriTre(int handle, [Out] int[] tri, [Out]int[] tre);

        [System.Runtime.InteropServices.DllImport("ST25R3911DISCOComm.dll", EntryPoint = "_antennaGetVector@12")]
        public static extern ST25R3911ComError antennaGetVector(int handle, [Out] double[] length, [Out] double[] angle);

        [System.Runtime.InteropServices.DllImport("ST25R3911DISCOComm.dll", EntryPoint = "_antennaRecalibrate@4")]
        public static extern int antennaRecalibrate(int handle);

        [System.Runtime.InteropServices.DllImport("ST25R3911DISCOComm.dll", EntryPoint = "_antennaSetTrimVal@8")]
        public static extern void antennaSetTrimVal(int handle, byte trimVal);

        [System.Runtime.InteropServices.DllImport("ST25R3911DISCOComm.dll", EntryPoint = "_checkConnection@4")]
        public static extern ST25R3911ComError checkConnection(int handle);

        [System.Runtime.InteropServices.DllImport("ST25R3911DISCOComm.dll", EntryPoint = "_directCommand@12")]
        public static extern ST25R3911ComError directCommand(int handle, int command, [Out] int[] result);

        [System.Runtime.InteropServices.DllImport("ST25R3911DISCOComm.dll", EntryPoint = "_iso15693Deinit@8")]
        public static extern ST25R3911ComError iso15693Deinit(int handle, Boolean keep_rf_on);

        [System.Runtime.InteropServices.DllImport("ST25R3911DISCOComm.dll", EntryPoint = "_iso15693GetSystemInformation@16")]
        public static extern ST25R3911ComError iso15693GetSystemInformation(int handle, [Out] byte[] uid, [Out] SByte[] info, ref UInt32 info_size);

        [System.Runtime.InteropServices.DllImport("ST25R3911DISCOComm.dll", EntryPoint = "_iso15693Initialise@12")]
        public static extern ST25R3911ComError iso15693Initialise(int handle, int use_1_of_256, bool fastSTmode);

        /// <summary>
        /// This function sends a raw command to empty the results buffer and waits for a response (IDLE mode response)
        /// </summary>
        [System.Runtime.InteropServices.DllImport("ST25R3911DISCOComm.dll", EntryPoint = "_iso15693PhyTxRxNBytes@24")]
        public static extern ST25R3911ComError iso15693PhyTxRxNBytes(int handle, byte[]tx, uint txSize, [Out] byte[] rx, ref uint rxSize, UInt16 response_wait_time);

        [System.Runtime.InteropServices.DllImport("ST25R3911DISCOComm.dll", EntryPoint = "_iso15693ReadBlock@20")]
        public static extern ST25R3911ComError iso15693ReadBlock(int handle, byte[]uid, byte blocknr, [Out] SByte[]data, uint[] sizeof_data);

        [System.Runtime.InteropServices.DllImport("ST25R3911DISCOComm.dll", EntryPoint = "_iso15693Select@8")]
        public static extern ST25R3911ComError iso15693Select(int handle, byte[]uid);

        [System.Runtime.InteropServices.DllImport("ST25R3911DISCOComm.dll", EntryPoint = "_iso15693StayQuiet@8")]
        public static extern ST25R3911ComError iso15693StayQuiet(int handle, byte[]uid);

        /// <summary>
        /// This function sends a raw command (EOF is added in DLL) to empty the results buffer and waits for a response.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("ST25R3911DISCOComm.dll", EntryPoint = "_iso15693TxRxNBytes@24")]
        public static extern ST25R3911ComError iso15693TxRxNBytes(int handle,byte[] tx, uint txSize, [Out] byte[] rx, ref uint rxSize, UInt16 response_wait_time);

        [System.Runtime.InteropServices.DllImport("ST25R3911DISCOComm.dll", EntryPoint = "_iso15693WriteBlock@32")]
        public static extern ST25R3911ComError iso15693WriteBlock(int handle, byte[]uid, byte blocknr,byte[]data, uint data_size, [Out] SByte[]rx, ref uint rxsize, bool use_option);

        [System.Runtime.InteropServices.DllImport("ST25R3911DISCOComm.dll", EntryPoint = "_iso15693sendInventoryRequest@16")]
        public static extern ST25R3911ComError iso15693sendInventoryRequest(int handle, int inventory_slots, [Out] byte[]cards, ref uint num_cards);


        #region 公用方法

        /// <summary>
        /// check ST25R3911 driver is already installed
        /// </summary>
        public static bool CheckDriverConnect()
        {
            // Releases any handle from an earlier call first, so repeated probing does not leave
            // handles open.
            if (Handle != 0)
            {
                ReleaseST25R3911(Handle);
                Handle = 0;
            }
            Handle = GetST25R3911();
            if (Handle != 0)
            {
                return true;
            }
            else
                return false;
        }


        public static bool Inventory(ref EEpromChipType epromChipType, ref string message)
        {
            int use1Of256 = 0;
            Boolean fastStmode = false;
            uint num_Cards = 0;
            byte[] cards = new byte[200];
            System.Text.StringBuilder cardsb = new System.Text.StringBuilder(4096);

            // use_1_of_256 = 0 and fastSTmode = false select neither 1-of-256 coding nor the fast
            // mode. Success here still needs GetSystemInfo to recognise the chip before true is
            // returned.
            ErrorCode = iso15693Initialise(Handle, use1Of256, fastStmode);
            if (ErrorCode == ST25R3911ComError.NoError)
            {
                if (GetSystemInfo(ref epromChipType, ref message))
                {
                    return true;
                }
                else
                    return false;
            }
            else
            {
                return false;
            }
        }


        /// <summary>
        /// Sends an ISO 15693 Get System Information request (flags 0x02, command 0x2B) with no
        /// UID, so whichever tag answers is read. The chip is classified by its IC reference byte.
        /// message is written only on failure.
        /// </summary>
        public static bool GetSystemInfo(ref EEpromChipType epromChipType, ref string message)
        {
            //读标签系统信息
            //02 2B
            byte[] sysInfoTx = { (byte)2, (byte)0x2B };

            byte[] sysInfo = new byte[255];

            uint sizeof_Info = (uint)sysInfo.Length;

            ST25R3911ComError errorCode = iso15693TxRxNBytes(Handle, sysInfoTx, (uint)sysInfoTx.Length, sysInfo, ref sizeof_Info, _responseWaitTime);
            if (errorCode == ST25R3911ComError.NoError)
            {
                // The response flag and the 2-byte CRC must at least be present, and the DLL must
                // not report more than the buffer holds, before the code indexes from the end.
                if (sizeof_Info < 3 || sizeof_Info > sysInfo.Length)
                {
                    epromChipType = EEpromChipType.Uncertain;
                    message = "Invalid response length";
                    return false;
                }

                // The IC reference is the last field before the 2-byte CRC, so it sits three bytes
                // from the end; for example, a 15-byte reply puts it at index 12.
                byte icReference = sysInfo[sizeof_Info - 2 - 1];

                if (icReference == 0x4E)
                {
                    epromChipType = EEpromChipType.ICreference4E_0A;
                    return true;
                }
                else if (icReference == 0x5A)
                {
                    epromChipType = EEpromChipType.ICreference5A_02;
                    return true;
                }
                else
                {
                    epromChipType = EEpromChipType.Uncertain;
                    // An unknown chip is reported as its IC reference in two hex digits.
                    message = icReference.ToString("X2");
                    return false;
                }
            }
            else
            {
                message = errorCode.ToString();
                return false;
            }
        }

        /// <summary>
        /// Disables the RF field
        /// </summary>
        public static void DisableRFField()
        {
            // Turns the field off on every call, unlike AntennaDisableRFField, which first checks
            // KeepRFOn.
            antennaEnableRFField(Handle, false);
        }

        /// <summary>
        /// disconnect to drivers
        /// </summary>
        public static void Release()
        {
            // The handle is reset to zero here so CheckDriverConnect does not release it again.
            if (Handle != 0)
            {
                ReleaseST25R3911(Handle);
                Handle = 0;
            }
        }


        /// <summary>
        /// Returns size bytes from startAddress as upper-case hex with no separators, or an empty
        /// string with the last error in message. Reads go out as ISO 15693 Read Multiple Blocks
        /// (0x23) requests, in chunks of at most 8 blocks of 4 bytes.
        /// </summary>
        public static string ReadNFCData(ref string message, EEpromChipType eEpromChip, int startAddress = 0, int size = 512, int retryNum = 3)
        {
            //04 23 00 00 08
            //04 23 08 00 08
            //04 23 10 00 08
            //04 23 18 00 08
            //04 23 20 00 08
            //04 23 28 00 08
            //04 23 30 00 08
            //04 23 38 00 08

            int remander;
            int blockAddress;
            int RetryNum = retryNum;
            // 32 bytes: the largest chunk one request reads (8 blocks × 4 bytes).
            int blockAlignBit = readMaxBlockNumber * rwByteNum;
            List<byte> allData = new List<byte>();
            int blockNumber;
            int startblockAddressBigEndian = startAddress;

            blockNumber = size / blockAlignBit;
            remander = size % blockAlignBit;
            if (remander != 0)
            {
                blockNumber = size / blockAlignBit + 1;
            }
            else
            {
                blockNumber = size / blockAlignBit;
            }
            remander = blockNumber * blockAlignBit;

            blockAddress = startAddress / blockAlignBit;
            message = string.Empty;
            System.Text.StringBuilder dataResult = new System.Text.StringBuilder(4096);
            // i is a byte address; each pass reads one chunk and moves i past it. With the
            // defaults, start 0 and size 512, this makes 16 passes of 8 blocks: blocks 0–7, then
            // 8–15, and so on up to 120–127.
            for (int i = startAddress; i < startAddress + size;)
            {
                System.Text.StringBuilder dataResulta = new System.Text.StringBuilder(4096);
                // Block number of the chunk's first byte; for example, byte 40 is block 10.
                int readaddress = i / rwByteNum;
                int readNumber = readMaxBlockNumber;
                if (readaddress % 8 != 0)
                {
                    readNumber = readaddress % 8;
                    if ((readaddress + readNumber) / blockAlignBit != readaddress / blockAlignBit)
                    {
                        readNumber = blockAlignBit - readaddress % blockAlignBit;
                    }
                }
                // The count never goes past the last block asked for.
                readNumber = Math.Min(readNumber, (startAddress + size - i + rwByteNum - 1) / rwByteNum);
                // ISO 15693 takes the number of blocks to read minus one, so 8 blocks are
                // requested as 7. For example, start 0 and size 20 gives min(8, (20 + 3) / 4 = 5)
                // = 5 blocks, sent as 4.
                int readEndAddress = readNumber - 1;

                // Moves ahead by the bytes requested, not the bytes returned. A short reply
                // is therefore treated as a failed try for this chunk.
                i = i + 4 * readNumber;

                // Each chunk gets its own retryNum attempts, and message is cleared so it holds
                // only errors from this chunk.
                RetryNum = retryNum;
                message = string.Empty;
                while (true)
                {
                    //02 23 00 07
                    byte[] readTx = { (byte)2, (byte)0x23, (byte)readaddress, (byte)readEndAddress };
                    // Flags 0x0A add the ISO 15693 protocol-extension bit (0x08) to 0x02, which
                    // lets the block number go out as two bytes, low byte first; for example,
                    // block 300 is sent as 2C 01. The 5A form and an Uncertain chip send the
                    // one-byte-address frame, so block numbers there must fit in 0–255.
                    if (EEpromChipType.ICreference4E_0A == eEpromChip)
                    {
                        //对于4E，地址要向高位偏移16个bit
                        readTx = new byte[]{ (byte)10, (byte)0x23, (byte)readaddress, (byte)((readaddress >> 8) & 0xff),
                          (byte)readEndAddress };
                    }
                    else if (eEpromChip == EEpromChipType.ICreference5A_02)
                    {
                        readTx = new byte[] { (byte)2, (byte)0x23, (byte)readaddress, 
       (byte)readEndAddress };
                    }

                    Console.WriteLine(readEndAddress);

                    // 255 bytes is the largest reply accepted; the DLL writes the real length back
                    // into sizeof_Info.
                    byte[] readRx = new byte[255];

                    uint sizeof_Info = (uint)readRx.Length;
                    ST25R3911ComError errorCode = iso15693TxRxNBytes(Handle, readTx, (uint)readTx.Length, readRx, ref sizeof_Info, _responseWaitTime);
                    // A reply counts only if bit 0 of the response flag byte (the ISO 15693 error
                    // flag) is clear. It must also hold exactly one flag byte, 4 bytes per block
                    // and a 2-byte CRC; for example, 8 blocks must give 35 bytes.
                    if (errorCode == ST25R3911ComError.NoError && sizeof_Info >= 3 && sizeof_Info <= readRx.Length
                        && (readRx[0] & 0x01) == 0 && sizeof_Info - 3 == 4 * readNumber)
                    {
                        //00  XX  XX  XX  XX  XX  XX  XX  XX  CRC         数据:XX XX XX XX XX XX XX XX,CRC:2 byte
                        byte[] data = new byte[sizeof_Info - 3];
                        // Copies only the data, skipping the flag byte at index 0 and the trailing
                        // CRC.
                        Array.Copy(readRx, 1, data, 0, sizeof_Info - 3);
                        allData.AddRange(data);
                        break;
                    }

                    // A transport success with a rejected reply is reported as a length problem,
                    // even when the error flag caused the rejection.
                    message = errorCode == ST25R3911ComError.NoError ? "Invalid response length" : errorCode.ToString();
                    RetryNum--;

                    // With the default of 3 this allows three attempts. Once they are used up, the
                    // outer loop stops too and the data read so far is not returned.
                    if (RetryNum == 0)
                        break;
                }
                if (RetryNum == 0)
                    break;
            }

            // message is cleared before each chunk and set on every failed try, so the collected
            // bytes are returned only when message is empty.
            if (string.IsNullOrEmpty(message))
            {
                // BitConverter gives upper-case pairs joined by dashes; removing the dashes leaves
                // two hex digits per byte, so 01-AB becomes 01AB.
                string resultWithSegment = BitConverter.ToString(allData.ToArray()).Replace("-", "");

                return resultWithSegment;
            }
            return string.Empty;
        }

        /// <summary>
        /// Writes content at startAddress one 4-byte block at a time and stops at the first block
        /// that still fails after its retries; blocks already written stay on the tag. Empty
        /// content writes nothing and returns true. A misaligned start or length throws instead of
        /// returning false.
        /// </summary>
        public static bool WriteNFCData(ref string message, byte[] content, EEpromChipType eEpromChip, int startAddress, int retryNum = 10)
        {
            //判断起始地址是否有错误
            if (startAddress % rwByteNum != 0)
            {
                throw new Exception("Write Data Start Address is Wrong");
            }

            //判断数据长度是否有错误
            int dataLenth = content.Length;
            if (dataLenth % rwByteNum != 0)
            {
                throw new Exception("Write Data length is Wrong");
            }

            //开始进行写操作
            for (int i = 0; i < dataLenth / rwByteNum; i++)
            {
                byte[] blockData = new byte[rwByteNum];
                Array.Copy(content, i * rwByteNum, blockData, 0, rwByteNum);
                // Block number from the byte address; for example, startAddress 8 with 12 bytes of
                // content writes blocks 2, 3 and 4.
                int blockaddress = i + startAddress / rwByteNum;


                List<byte> blockadd = new List<byte>();
                // Low byte of the block number; only the 4E chip adds a high byte, matching the
                // 0x0A flags used for it in WriteSingleBlockAndReadBack.
                blockadd.Add((byte)blockaddress);
                if (EEpromChipType.ICreference5A_02 == eEpromChip)
                {

                }
                else if (EEpromChipType.ICreference4E_0A == eEpromChip)
                    blockadd.Add((byte)((blockaddress >> 8) & 0xff));//高8位

                byte[] recData = new byte[255];


                int RetryNum = retryNum;
                byte[] blockaddd = blockadd.ToArray();
                while (true)
                {
                    // Each attempt writes the block and then reads it back, so a try fails on a
                    // transport error, a bad read-back or data that differs.
                    if (WriteSingleBlockAndReadBack(blockData, blockaddd, eEpromChip))
                        break;
                    else
                    {
                        // The first attempt is not counted, so the default retryNum of 10 allows
                        // 11 attempts with 10 ms pauses between them.
                        if (RetryNum > 0)
                        {
                            RetryNum--;
                            Thread.Sleep(10);
                        }

                        else
                        {
                            // The same text is used whatever made the last attempt fail.
                            message = "No answer from driver";
                            return false;
                        }
                    }
                }

            }
            return true;
        }



        /// <summary>
        /// Sends an ISO 15693 Write Single Block (0x21) request, then a Read Single Block (0x20)
        /// for the same address bytes, and returns true only if the 4 bytes read back match
        /// blockData. Neither frame carries a UID. Every step goes to the console and to saveLog.
        /// </summary>
        static bool WriteSingleBlockAndReadBack(byte[] blockData, byte[] blockAdd, EEpromChipType echip)
        {
            // Hex form of the data, used both for logging and for the final comparison.
            string bdata = BitConverter.ToString(blockData).Replace("-", "");

            Console.WriteLine(DateTime.Now.ToString("yyyy-MM-dd hh:mm:ss fff") + "  begin writing " + bdata.ToString());
            NFCRWHandle.saveLog(DateTime.Now.ToString("yyyy-MM-dd hh:mm:ss fff") + "  begin writing " + bdata.ToString());

            //write
            List<byte> WriteTx = new List<byte>();
            // Flags follow the chip type: 0x0A for the 4E chip, and 0x02 for the 5A chip and any
            // other value.
            if (EEpromChipType.ICreference4E_0A == echip)
            {//0A 21
                WriteTx.AddRange(new byte[] { (byte)10, (byte)0x21 });
            }
            else if (echip == EEpromChipType.ICreference5A_02)
            {//02 21
                WriteTx.AddRange(new byte[] { (byte)2, (byte)0x21 });
            }
            else
                WriteTx.AddRange(new byte[] { (byte)2, (byte)0x21 });
            // The frame is flags, command, address bytes, then the 4 data bytes; for example, a 5A
            // chip writing block 5 sends 02 21 05 followed by the data.
            WriteTx.AddRange(blockAdd);
            WriteTx.AddRange(blockData);

            byte[] recData = new byte[255];
            uint sizeof_Info = (uint)recData.Length;
            // Only the transport result is checked; the write reply left in recData is not
            // inspected.
            ErrorCode = iso15693TxRxNBytes(Handle, WriteTx.ToArray(), (uint)WriteTx.Count, recData, ref sizeof_Info, _responseWaitTime);
            Console.WriteLine(DateTime.Now.ToString("yyyy-MM-dd hh:mm:ss fff") + "  finish writing " + bdata.ToString());
            NFCRWHandle.saveLog(DateTime.Now.ToString("yyyy-MM-dd hh:mm:ss fff") + "  finish writing " + bdata.ToString());


            if (ErrorCode == ST25R3911ComError.NoError)
            {

                //read back
                Console.WriteLine(DateTime.Now.ToString("yyyy-MM-dd hh:mm:ss fff") + "  begin reading back " + bdata.ToString());
                NFCRWHandle.saveLog(DateTime.Now.ToString("yyyy-MM-dd hh:mm:ss fff") + "  begin reading back " + bdata.ToString());

                List<byte> ReadTx = new List<byte>();

                // Read-back flags differ from the write side: any chip type other than 5A gets
                // 0x0A here.
                if (EEpromChipType.ICreference4E_0A == echip)
                {//0A 20
                    ReadTx.AddRange(new byte[] { (byte)10, (byte)0x20 });
                }
                else if (echip == EEpromChipType.ICreference5A_02)
                {
                    ReadTx.AddRange(new byte[] { (byte)2, (byte)0x20 });
                }
                else
                {//0A 20
                    ReadTx.AddRange(new byte[] { (byte)10, (byte)0x20 });
                }
                ReadTx.AddRange(blockAdd);

                byte[] readBackData = new byte[255];
                uint readBacksizeof_Info = (uint)readBackData.Length;
                ErrorCode = iso15693TxRxNBytes(Handle, ReadTx.ToArray(), (uint)ReadTx.Count, readBackData, ref readBacksizeof_Info, _responseWaitTime);
                Console.WriteLine(DateTime.Now.ToString("yyyy-MM-dd hh:mm:ss fff") + "  finish reading back " + bdata.ToString());
                NFCRWHandle.saveLog(DateTime.Now.ToString("yyyy-MM-dd hh:mm:ss fff") + "  finish reading back " + bdata.ToString());

                // The reply must hold at least the flag byte and 4 data bytes; this check does not
                // require the CRC. Inside, iso15693Deinit runs before the comparison, and its
                // result overwrites ErrorCode without changing the return value.
                if (ErrorCode == ST25R3911ComError.NoError && readBacksizeof_Info >= 5 && readBacksizeof_Info <= readBackData.Length)
                {
                    //02 21 05 78 00 D4 9F
                    ErrorCode = iso15693Deinit(Handle, KeepRFOn);

                    byte[] data = new byte[4];
                    // Data starts after the response flag byte at index 0.
                    Array.Copy(readBackData, 1, data, 0, 4);

                    string readdata = BitConverter.ToString(data).Replace("-", "");


                    Console.WriteLine(DateTime.Now.ToString("yyyy-MM-dd hh:mm:ss fff") + "  compare");
                    Console.WriteLine(DateTime.Now.ToString("yyyy-MM-dd hh:mm:ss fff") + "  read back " + readdata);
                    Console.WriteLine(DateTime.Now.ToString("yyyy-MM-dd hh:mm:ss fff") + "  write in " + bdata.ToString());

                    NFCRWHandle.saveLog(DateTime.Now.ToString("yyyy-MM-dd hh:mm:ss fff") + "  compare");
                    NFCRWHandle.saveLog(DateTime.Now.ToString("yyyy-MM-dd hh:mm:ss fff") + "  read back " + readdata);
                    NFCRWHandle.saveLog(DateTime.Now.ToString("yyyy-MM-dd hh:mm:ss fff") + "  write in " + bdata.ToString());


                    // Comparing the two hex strings is the same as comparing the 4 bytes.
                    if (bdata.ToString().Equals(readdata.ToString()))
                    {
                        Console.WriteLine(DateTime.Now.ToString("yyyy-MM-dd hh:mm:ss fff") + "  right");
                        NFCRWHandle.saveLog(DateTime.Now.ToString("yyyy-MM-dd hh:mm:ss fff") + "  right");
                        return true;
                    }
                    else
                    {
                        Console.WriteLine(DateTime.Now.ToString("yyyy-MM-dd hh:mm:ss fff") + "  wrong");
                        NFCRWHandle.saveLog(DateTime.Now.ToString("yyyy-MM-dd hh:mm:ss fff") + "  wrong");
                        return false;
                    }
                }
                else
                {
                    Console.WriteLine(DateTime.Now.ToString("yyyy-MM-dd hh:mm:ss fff") + "   read back error");
                    NFCRWHandle.saveLog(DateTime.Now.ToString("yyyy-MM-dd hh:mm:ss fff") + "   read back error");
                    return false;
                }
            }
            // Reached when the write exchange itself reports an error; no read-back is tried.
            return false;
        }


        /// <summary>
        /// Disables the RF field
        /// </summary>
        public static void AntennaDisableRFField()
        {
            // KeepRFOn is never assigned after its initial true, so the field is switched off on
            // every call. NFCRWHandle reaches this only when the ST25R3911 was selected.
            if (KeepRFOn)
            {
                antennaEnableRFField(Handle, false);
            }
        }

        #endregion
    }
}
