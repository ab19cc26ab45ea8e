/*
 * Drives a CR95HF reader through its native DLL to detect a tag, identify its chip type and read
 * or write tag memory in 4-byte blocks. CheckDriverConnect opens the USB link and sends a select
 * command. Inventory then finds a tag and calls GetSystemInfo to set the EEpromChipType that later
 * reads and writes need. WriteNFCData splits data into blocks for WriteSingleBlockAndReadBack,
 * which writes, reads back and compares hex text, and is retried on failure. ReadNFCData issues
 * multi-block reads of at most eight blocks and joins the returned hex. A DLL return of 0 is taken
 * as success throughout.
 */
using System;
using System.Linq;
using System.Text;
using System.Runtime.InteropServices;
using System.Threading;

namespace NfcReadWrite.NfcHandle
{
    /// <summary>
    /// All members are static, and the class keeps no state of its own between calls.
    /// </summary>
    public class NFCCR95HFRWHandle
    {
        /// <summary>
        /// Most blocks one read command asks for; with rwByteNum this caps one read at 32 bytes.
        /// </summary>
        public const int readMaxBlockNumber = 8;
        /// <summary>
        /// Bytes per tag block; ReadNFCData converts byte addresses to block numbers with it, and
        /// WriteNFCData uses the literal 4 for the same purpose.
        /// </summary>
        public const int rwByteNum = 4;

        /// <summary>
        /// Native call taking a hex command string and filling a caller-supplied StringBuilder with
        /// the hex reply; each caller here passes a builder of capacity 4096.
        /// </summary>
        [DllImport("CR95HF.dll")]
        static extern int CR95HFDll_SendReceive(string mycmdstring, StringBuilder mystring);
        [DllImport("CR95HF.dll")]
        static extern int CR95HFDLL_USBconnect();
        [DllImport("CR95HF.dll")]
        static extern int CR95HFDLL_USBhandlecheck();
        [DllImport("CR95HF.dll")]
        static extern int CR95HFDll_Select(string mycmdstring, StringBuilder mystring);

        /// <summary>
        /// 连接驱动
        /// </summary>
        /// <returns>是否成功连接CR95HF驱动</returns>
        public static bool CheckDriverConnect()
        {
            // Success needs both the USB connect and the select with "010D" to return 0; the reply
            // text of the select is not inspected.
            int num = CR95HFDLL_USBconnect();
            if (num == 0)
            {
                StringBuilder testResponse = new StringBuilder(4096);
                num = CR95HFDll_Select("010D", testResponse);
                if (num == 0)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// ICCR95HF 读取芯片ID
        /// </summary>
        /// <param name="epromChipType">芯片类型</param>
        /// <param name="message">错误信息</param>
        /// <returns>是否成功</returns>
        public static bool Inventory(ref EEpromChipType epromChipType, ref string message)
        {
            StringBuilder inventoryResponse = new StringBuilder(4096);
            // Only the return code of this command is checked; its reply is discarded, and the
            // chip type comes from the GetSystemInfo call that follows.
            int num = CR95HFDll_SendReceive("260100", inventoryResponse); //按ISO15693标准发送寻卡命令
            if (num == 0)
            {
                // When GetSystemInfo fails, message holds whatever it set: the unrecognised code,
                // or the caller's old value if its command failed.
                if (GetSystemInfo(ref epromChipType, ref message) == true)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                message = "Tag response error";
                return false;
            }
        }

        /// <summary>
        ///  获取芯片类型
        /// </summary>
        /// <param name="epromChipType"></param>
        /// <returns></returns>
        public static bool GetSystemInfo(ref EEpromChipType epromChipType, ref string message)
        {
            StringBuilder strTagResponse = new StringBuilder(4096);
            int num = CR95HFDll_SendReceive("022B", strTagResponse);   //发送芯片ID查询命令
            if (num == 0)
            {
                // Takes the two hex characters that start eight characters before the end of the
                // reply as the chip code, and a reply shorter than eight characters throws
                // ArgumentOutOfRangeException. Only "4E" and "5A" are recognised; any other code
                // is returned in message.
                string temp = strTagResponse.ToString().Substring(strTagResponse.Length - 8, 2);
                if (temp == "4E")
                {
                    epromChipType = EEpromChipType.ICreference4E_0A;
                    return true;
                }
                else if (temp == "5A")
                {
                    epromChipType = EEpromChipType.ICreference5A_02;
                    return true;
                }
                else
                {
                    message = temp;
                    return false;
                }
            }
            else            //无法查询到芯片类型
            {
                // message is not set on this path, so the caller keeps its earlier value.
                return false;
            }
        }

        /// <summary>
        /// 数据写入租片
        /// </summary>
        /// <param name="message">写入出错信息</param>
        /// <param name="content">写入的具体数据</param>
        /// <param name="startAddress">写入的起始地址，一定要是4字节的整数倍</param>
        /// <param name="chip">写入到的芯片类型</param>
        /// <param name="retryNum">重试次数</param>
        /// <returns>写入是否成功</returns>
        public static bool WriteNFCData(ref string message, byte[] content, int startAddress, EEpromChipType chip, int retryNum = 10)
        {
            // startAddress and content length must both be multiples of 4 because whole blocks are
            // written; a violation throws before anything is sent, and a null content throws
            // NullReferenceException at content.Length.
            if (startAddress % 4 != 0)
            {
                throw new Exception(@"Write Data Start Address is Wrong");
            }

            int len = content.Length;
            if (len % 4 != 0)
            {
                throw new Exception(@"Write Data length is Wrong");
            }

            for (int i = 0; i < len / 4; i++)
            {
                StringBuilder curWriteContent = new StringBuilder(4096);
                // Each block becomes eight uppercase hex characters in unchanged byte order, the
                // form the read-back is later compared against.
                curWriteContent.Append(content[4 * i].ToString(@"X2"));
                curWriteContent.Append(content[4 * i + 1].ToString(@"X2"));
                curWriteContent.Append(content[4 * i + 2].ToString(@"X2"));
                curWriteContent.Append(content[4 * i + 3].ToString(@"X2"));


                // Block number is the byte address divided by 4, in lowercase hex without padding:
                // startAddress 8 with 8 bytes of content writes blocks "2" and "3".
                string cmd = System.Convert.ToString(i + startAddress / 4, 16);

                StringBuilder tagResponse = new StringBuilder(4096);
                int tRetryNum = retryNum;

                // Each block gets up to retryNum + 1 attempts (11 with the default 10), 10 ms
                // apart. Running out returns false at once and leaves the blocks already written
                // in place.
                while (!WriteSingleBlockAndReadBack(curWriteContent, cmd, tagResponse, chip)) //写入芯片
                {
                    if (tRetryNum <= 0)
                    {
                        message = "No answer from driver";
                        return false;
                    }
                    tRetryNum--;
                    Thread.Sleep(10);
                }
            }

            return true;
        }

        /// <summary>
        /// 数据写入租片
        /// </summary>
        /// <param name="strB">要写入的数据内容</param>
        /// <param name="cmd">要写入的地址</param>
        /// <param name="strTagResponse">通讯返回的数据</param>
        /// <param name="chip">要写入的芯片类型</param>
        /// <returns>写入是否成功</returns>
        private static bool WriteSingleBlockAndReadBack(StringBuilder strB, string cmd, StringBuilder strTagResponse, EEpromChipType chip)
        {
            // Writes one block, then reads it back, using the command form for the chip type.
            // Returns true only when the read-back text equals strB exactly. A write error, a read
            // error, a mismatch or a chip type outside the switch all return false. Each step is
            // timestamped to the console and to NFCRWHandle.saveLog.
            int num;
            switch(chip)
            {
                case EEpromChipType.ICreference5A_02:
                    {
                        Console.WriteLine(DateTime.Now.ToString("yyyy-MM-dd hh:mm:ss fff") + "  begin writing " + strB.ToString());
                        NFCRWHandle.saveLog(DateTime.Now.ToString("yyyy-MM-dd hh:mm:ss fff") + "  begin writing " + strB.ToString());
                        // The block number is padded to two hex digits and the data follows
                        // directly, so block "a" with data 11223344 sends "0221" + "0a" +
                        // "11223344".
                        num = CR95HFDll_SendReceive("0221" + cmd.PadLeft(2, '0') + strB.ToString(), strTagResponse);
                        Console.WriteLine(DateTime.Now.ToString("yyyy-MM-dd hh:mm:ss fff") + "  finish writing " + strB.ToString());
                        NFCRWHandle.saveLog(DateTime.Now.ToString("yyyy-MM-dd hh:mm:ss fff") + "  finish writing " + strB.ToString());
                        if (num == 0)
                        {
                            Console.WriteLine(DateTime.Now.ToString("yyyy-MM-dd hh:mm:ss fff") + "  begin reading back " + strB.ToString());
                            NFCRWHandle.saveLog(DateTime.Now.ToString("yyyy-MM-dd hh:mm:ss fff") + "  begin reading back " + strB.ToString());
                            num = CR95HFDll_SendReceive("0220" + cmd.PadLeft(2, '0'), strTagResponse);
                            Console.WriteLine(DateTime.Now.ToString("yyyy-MM-dd hh:mm:ss fff") + "  finish reading back " + strB.ToString());
                            NFCRWHandle.saveLog(DateTime.Now.ToString("yyyy-MM-dd hh:mm:ss fff") + "  finish reading back " + strB.ToString());
                            if (num == 0)
                            {
                                StringBuilder copyTagResponse = new StringBuilder(4096);
                                // Six characters are dropped from each end of the reply, and the
                                // rest must match strB character for character, case included; a
                                // reply under 12 characters throws ArgumentOutOfRangeException.
                                copyTagResponse.Append(strTagResponse.ToString().Substring(6, strTagResponse.Length - 12));
                                Console.WriteLine(DateTime.Now.ToString("yyyy-MM-dd hh:mm:ss fff") + "  compare");
                                Console.WriteLine(DateTime.Now.ToString("yyyy-MM-dd hh:mm:ss fff") + "  read back " + copyTagResponse);
                                Console.WriteLine(DateTime.Now.ToString("yyyy-MM-dd hh:mm:ss fff") + "  write in " + strB.ToString());
                                NFCRWHandle.saveLog(DateTime.Now.ToString("yyyy-MM-dd hh:mm:ss fff") + "  compare");
                                NFCRWHandle.saveLog(DateTime.Now.ToString("yyyy-MM-dd hh:mm:ss fff") + "  read back " + copyTagResponse);
                                NFCRWHandle.saveLog(DateTime.Now.ToString("yyyy-MM-dd hh:mm:ss fff") + "  write in " + strB.ToString());
                                if (strB.ToString().Equals(copyTagResponse.ToString()))
                                {
                                    Console.WriteLine(DateTime.Now.ToString("yyyy-MM-dd hh:mm:ss fff") + "  right");
                                    NFCRWHandle.saveLog(DateTime.Now.ToString("yyyy-MM-dd hh:mm:ss fff") + "  right");
                                    return true;
                                }
                                else
                                {
                                    Console.WriteLine(DateTime.Now.ToString("yyyy-MM-dd hh:mm:ss fff") + "  wrong");
                                    NFCRWHandle.saveLog(DateTime.Now.ToString("yyyy-MM-dd hh:mm:ss fff") + "  wrong");
                                }
                            }
                            else
                            {
                                Console.WriteLine(DateTime.Now.ToString("yyyy-MM-dd hh:mm:ss fff") + "   read back error");
                                NFCRWHandle.saveLog(DateTime.Now.ToString("yyyy-MM-dd hh:mm:ss fff") + "   read back error");
                            }
                        }
                        break;
                    }
                case EEpromChipType.ICreference4E_0A:
                    {
                        Console.WriteLine(DateTime.Now.ToString("yyyy-MM-dd hh:mm:ss fff") + "  begin writing " + strB.ToString());
                        NFCRWHandle.saveLog(DateTime.Now.ToString("yyyy-MM-dd hh:mm:ss fff") + "  begin writing " + strB.ToString());
                        // Pads the block number to four hex digits and swaps its halves so the low
                        // byte is sent first: block 0x10F becomes "010F" and is sent as "0F01".
                        String CmdstrReal = cmd.PadLeft(4, '0');//实际写入cmd命令 ，要写入的地址转化为4位16进制数，需要卡低8位，高8位
                        num = CR95HFDll_SendReceive(
                                "0A21" + CmdstrReal.Substring(2) + CmdstrReal.Substring(0, 2) /*需要卡低8位，高8位*/
                                + strB.ToString(), strTagResponse); //0A21 0F 10 00 EE EC 0A E4
                        Console.WriteLine(DateTime.Now.ToString("yyyy-MM-dd hh:mm:ss fff") + "  finish writing " + strB.ToString());
                        NFCRWHandle.saveLog(DateTime.Now.ToString("yyyy-MM-dd hh:mm:ss fff") + "  finish writing " + strB.ToString());
                        if (num == 0)
                        {
                            Console.WriteLine(DateTime.Now.ToString("yyyy-MM-dd hh:mm:ss fff") + "  begin reading back " + strB.ToString());
                            NFCRWHandle.saveLog(DateTime.Now.ToString("yyyy-MM-dd hh:mm:ss fff") + "  begin reading back " + strB.ToString());
                            // The read-back uses the same swapped address, so it reads the block
                            // just written.
                            string strUpdatedCmd = "0A20" + CmdstrReal.Substring(2) + CmdstrReal.Substring(0, 2);
                            num = CR95HFDll_SendReceive(strUpdatedCmd, strTagResponse);
                            Console.WriteLine(DateTime.Now.ToString("yyyy-MM-dd hh:mm:ss fff") + "  finish reading back " + strB.ToString());
                            NFCRWHandle.saveLog(DateTime.Now.ToString("yyyy-MM-dd hh:mm:ss fff") + "  finish reading back " + strB.ToString());
                            if (num == 0)
                            {
                                StringBuilder copyTagResponse = new StringBuilder(4096);
                                copyTagResponse.Append(strTagResponse.ToString().Substring(6, strTagResponse.Length - 12));
                                Console.WriteLine(DateTime.Now.ToString("yyyy-MM-dd hh:mm:ss fff") + "  compare");
                                Console.WriteLine(DateTime.Now.ToString("yyyy-MM-dd hh:mm:ss fff") + "  read back " + copyTagResponse);
                                Console.WriteLine(DateTime.Now.ToString("yyyy-MM-dd hh:mm:ss fff") + "  write in " + strB.ToString());
                                NFCRWHandle.saveLog(DateTime.Now.ToString("yyyy-MM-dd hh:mm:ss fff") + "   compare");
                                NFCRWHandle.saveLog(DateTime.Now.ToString("yyyy-MM-dd hh:mm:ss fff") + "  read back " + copyTagResponse);
                                NFCRWHandle.saveLog(DateTime.Now.ToString("yyyy-MM-dd hh:mm:ss fff") + "  write in " + strB.ToString());
                                if (strB.ToString().Equals(copyTagResponse.ToString()))
                                {
                                    Console.WriteLine(DateTime.Now.ToString("yyyy-MM-dd hh:mm:ss fff") + "  right");
                                    NFCRWHandle.saveLog(DateTime.Now.ToString("yyyy-MM-dd hh:mm:ss fff") + "  right");
                                    return true;
                                }
                                else
                                {
                                    Console.WriteLine(DateTime.Now.ToString("yyyy-MM-dd hh:mm:ss fff") + "  wrong");
                                    NFCRWHandle.saveLog(DateTime.Now.ToString("yyyy-MM-dd hh:mm:ss fff") + "  wrong");
                                }
                            }
                            else
                            {
                                Console.WriteLine(DateTime.Now.ToString("yyyy-MM-dd hh:mm:ss fff") + "   read back error");
                                NFCRWHandle.saveLog(DateTime.Now.ToString("yyyy-MM-dd hh:mm:ss fff") + "   read back error");
                            }
                        }
                        else
                        {
                            Console.WriteLine(DateTime.Now.ToString("yyyy-MM-dd hh:mm:ss fff") + "   write error");
                            NFCRWHandle.saveLog(DateTime.Now.ToString("yyyy-MM-dd hh:mm:ss fff") + "   write error");
                        }
                        break;
                    }
            }
            // Reached after any failure, and for chip values other than the two cases handled.
            return false;
        }
        /// <summary>
        ///  从EEpromChip 读取数据
        /// </summary>
        /// <param name="message">出错信息</param>
        /// <param name="eEpromChip">芯片类型</param>
        /// <param name="startAddress">起始地址 需要4字节整数倍</param>
        /// <param name="size">大小 需要 4字节整数倍</param>
        /// <param name="retryNum">重试次数</param>
        /// <returns>读取到的结果</returns>
        public static string ReadNFCData(ref string message, EEpromChipType eEpromChip, int startAddress = 0, int size = 512, int retryNum = 3)
        {
            // Reads size bytes from startAddress as one hex string, sending multi-block read
            // commands of at most eight 4-byte blocks and appending the trimmed reply of each. If
            // a chunk still fails after retryNum + 1 attempts, it returns an empty string and sets
            // message. On success message is empty, and size 0 returns an empty string without
            // sending any command.
            int num, dividend, remainder;
            int tempRetryNum = retryNum;
            int maxReadByteNum = readMaxBlockNumber * rwByteNum; //驱动单次最大读取32字节

            int tempStartAddress = startAddress;
            remainder = size % maxReadByteNum;
            if (remainder != 0)
            {
                dividend = (size / maxReadByteNum) + 1;
            }
            else
            {
                dividend = size / maxReadByteNum;
            }

            remainder = dividend * maxReadByteNum;
            num = startAddress / maxReadByteNum;

            // message is also the failure flag checked after each chunk and at the end, so it is
            // cleared first.
            message = string.Empty;
            StringBuilder strResponse = new StringBuilder(4096);
            for (int i = startAddress; i < startAddress + size;)
            {
                StringBuilder strTagResponse = new StringBuilder(4096);
                int curBlockAddress = i / rwByteNum; //当前块地址
                int curBlockNum = readMaxBlockNumber; //当前块数量
                // A block address that is a multiple of 8 reads eight blocks; otherwise it reads
                // curBlockAddress % 8 blocks, or 32 - curBlockAddress % 32 when the test below is
                // met. From startAddress 12 the reads start at block 3 (3 blocks), block 6 (6
                // blocks) and block 12 (4 blocks); block 29 reads 3 blocks.
                if (curBlockAddress % 8 != 0)        //不是8的整数倍
                {
                    curBlockNum = curBlockAddress % 8;
                    if ((curBlockNum + curBlockAddress) / maxReadByteNum != curBlockAddress / maxReadByteNum)
                    {
                        curBlockNum = maxReadByteNum - curBlockAddress % maxReadByteNum;
                    }
                }

                // Rounds the remaining bytes up to whole blocks, so a size that is not a multiple
                // of 4 still reads its last partial block: startAddress 0 with size 6 reads 2
                // blocks.
                int remainBlockNum = (startAddress + size - i + rwByteNum - 1) / rwByteNum; //剩余块数量
                curBlockNum = Math.Min(curBlockNum, remainBlockNum);
                string currentAddres = Convert.ToString(curBlockAddress, 16);
                string blockNum = Convert.ToString(curBlockNum - 1, 16);  //0表示读取1块，7表示读取8块

                // Advances i by whole blocks, so the default call (startAddress 0, size 512) makes
                // 16 commands, for blocks 0, 8, ..., 120.
                i += 4 * curBlockNum; //更新读取索引

                tempRetryNum = retryNum;

                while (true)
                {
                    // Default command form with a one-byte address and count; the 4E chip type
                    // replaces it with the two-byte swapped address, and any other chip type keeps
                    // this form.
                    string cmd = "0223" + currentAddres.PadLeft(2, '0') + blockNum.PadLeft(2, '0');
                    if (EEpromChipType.ICreference4E_0A == eEpromChip)
                    {
                        String CmdstrReal = currentAddres.PadLeft(4, '0');//实际写入cmd命令 ，要写入的地址转化为4位16进制数
                        cmd = "0A23" + CmdstrReal.Substring(2) + CmdstrReal.Substring(0, 2) + blockNum.PadLeft(2, '0');
                    }
                    else if (EEpromChipType.ICreference5A_02 == eEpromChip)
                    {
                        cmd = "0223" + currentAddres.PadLeft(2, '0') + blockNum.PadLeft(2, '0');
                    }
                    Console.WriteLine(blockNum);
                    num = CR95HFDll_SendReceive(cmd, strTagResponse);

                    // Only a return code of 0 counts as success. The reply minus six characters at
                    // each end is appended, and a reply under 12 characters throws
                    // ArgumentOutOfRangeException.
                    if (num == 0)
                    {
                        strResponse.Append(strTagResponse.ToString().Substring(6, strTagResponse.Length - 12));
                        Console.WriteLine(strTagResponse.ToString());
                        break;
                    }
                    else
                    {
                        // Up to retryNum + 1 attempts per chunk (4 with the default 3), 10 ms
                        // apart; the last failure sets message and ends the whole read.
                        if (tempRetryNum <= 0)
                        {
                            message = "Connect driver Failed";
                            break;
                        }
                    }
                    tempRetryNum--;
                    Thread.Sleep(10);
                }

                if (!string.IsNullOrEmpty(message))
                {
                    break;
                }
            }

            // Data from chunks read before a failure is discarded, so callers get either the full
            // hex string or an empty one.
            if (string.IsNullOrEmpty(message))
            {
                return strResponse.ToString();
            }
            else
            {
                return string.Empty;
            }
        }
    }
}
