using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using NfcReadWrite.JsonConfigure;

namespace NfcReadWrite.NfcHandle
{
    /// <summary>
    /// Reads the banks of a driver's tag as a layout lays them out, and writes changed values back.
    /// This is where the reader is connected and the tag is found before each read and write.
    /// </summary>
    public class RWBankInfo
    {
        /// <summary>
        /// Called by UpdateWriteContent before the values are written into the banks. It can read
        /// the tag's present values and change the entries of cwHandle.WriteReadArray.
        /// </summary>
        public delegate void UpdateDataPreHanldeFunc(RWBankInfo rwBankInfo, ConfigureReadWrite cwHandle);

        /// <summary>
        /// Progress report: a null message or a progress of -1 leaves that display as it is. An
        /// answer of false stops the running loop.
        /// </summary>
        public delegate bool ProcessCallback(string message, int progressValue);

        public enum WriteResult
        {
            Success,
            Fail
        }

        /// <summary>
        /// The banks of the last complete read, one per BankConfigure of the layout, in its order.
        /// </summary>
        public List<BankInfo> updateBankInfoArray = new List<BankInfo>();

        private ConfigureReadWrite cw;

        private UpdateDataPreHanldeFunc updateDataPreHanldeFunc;

        private List<WriteContent> writeContentArray = new List<WriteContent>();

        public RWBankInfo()
        {
        }

        public RWBankInfo(ConfigureReadWrite cw, UpdateDataPreHanldeFunc updateDataPreHanldeFunc = null)
        {
            this.cw = cw;
            this.updateDataPreHanldeFunc = updateDataPreHanldeFunc;
        }

        /// <summary>
        /// Connects the reader and waits for a tag until cb answers false.
        /// </summary>
        private bool FindTag(ProcessCallback cb)
        {
            string message = string.Empty;
            bool connected = false;
            while (cb(null, -1))
            {
                connected = connected || NFCRWHandle.CheckDriverConnect();
                if (!connected)
                {
                    cb("Please connect the NFC reader", -1);
                }
                else if (NFCRWHandle.Inventory(ref message))
                {
                    return true;
                }
                Thread.Sleep(100);
            }
            return false;
        }

        /// <summary>
        /// Reads length bytes at address as they are, with no layout and no CRC check: two hex
        /// characters per byte. Waits for a tag and a good read until cb answers false.
        /// </summary>
        public bool ReadBackAddressInfo(ProcessCallback cb, int address, int length, ref string hexContent)
        {
            string message = string.Empty;
            while (this.FindTag(cb))
            {
                string data = NFCRWHandle.ReadNFCData(ref message, address, length);
                // The reader may return more than asked for.
                if (data.Length >= 2 * length)
                {
                    hexContent = data.Substring(0, 2 * length);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Reads one copy of a bank: null when the reader gives nothing.
        /// </summary>
        private byte[] ReadBankData(int address, int length)
        {
            string message = string.Empty;
            string data = NFCRWHandle.ReadNFCData(ref message, address, length);
            return string.IsNullOrEmpty(data) ? null : BankInfo.HexToByte(data, length);
        }

        /// <summary>
        /// Reads every bank of the layout. Of the main and backup copy, one that passes the CRC
        /// and is not empty wins, and of two good copies the higher index. With needWriteAll (before
        /// a write), a bank with no good copy is taken from its main copy without the CRC check and
        /// is written in full by the next write; otherwise it fails the read.
        /// updateBankInfoArray is replaced only when every bank was read.
        /// </summary>
        public bool ReadLoop(ProcessCallback cb, bool needWriteAll)
        {
            if (!this.FindTag(cb))
            {
                return false;
            }

            List<BankInfo> bankInfoArray = new List<BankInfo>();
            foreach (BankConfigure bank in this.cw.BankConfigureArray)
            {
                if (!cb("Reading " + bank.Name, bankInfoArray.Count * 100 / this.cw.BankConfigureArray.Count))
                {
                    return false;
                }

                byte[] dataArray = this.ReadBankData(bank.Address, bank.Length);
                if (dataArray == null)
                {
                    return false;
                }
                BankInfo bankInfo = BankInfo.CreatBankInfor(dataArray, bank.BankNo, bank.Address);

                if (bank.BackUpAddress > 0)
                {
                    byte[] backUpArray = this.ReadBankData(bank.BackUpAddress, bank.Length);
                    if (backUpArray == null)
                    {
                        return false;
                    }
                    BankInfo backUp = BankInfo.CreatBankInfor(backUpArray, bank.BankNo, bank.Address);
                    if (bankInfo == null || (backUp != null && backUp.Index > bankInfo.Index))
                    {
                        bankInfo = backUp;
                    }
                }

                if (bankInfo == null && needWriteAll)
                {
                    bankInfo = BankInfo.CreatBankInforWithoutCRCCheck(dataArray, bank.BankNo, bank.Address, true);
                }
                if (bankInfo == null)
                {
                    cb("Bank" + bank.BankNo + " of this driver is damaged", -1);
                    return false;
                }
                bankInfoArray.Add(bankInfo);
            }

            this.updateBankInfoArray = bankInfoArray;
            return true;
        }

        /// <summary>
        /// Writes the layout's values that are not ReadOnly into the banks read, and makes the list
        /// for WriteLoop: every bank that changed (or NeedWriteAll), with index + 1 and a new CRC, at
        /// its address and its backup address.
        /// </summary>
        public void UpdateWriteContent()
        {
            if (this.updateDataPreHanldeFunc != null)
            {
                this.updateDataPreHanldeFunc(this, this.cw);
            }

            List<byte[]> readContents = this.updateBankInfoArray.Select(p => (byte[])p.Content.Clone()).ToList();
            foreach (HandleRWContent content in this.cw.WriteReadArray.Where(p => !p.ReadOnly))
            {
                BankInfo bankInfo = this.GetBankInfo(content.BankNo);
                // SettingControl0To10V writes the type as "Byte".
                switch (content.Type.ToLower())
                {
                    case NfcPropertyName.BYTE_TYPE:
                        bankInfo.WriteByteValue(content.Value, content.Address);
                        break;
                    case NfcPropertyName.USHORT_TYPE:
                        bankInfo.WriteUInt16Value(content.Value, content.Address);
                        break;
                    case NfcPropertyName.SHORT_TYPE:
                        bankInfo.WriteInt16Value(content.Value, content.Address);
                        break;
                    case NfcPropertyName.UINT_TYPE:
                        bankInfo.WriteUIntValue(content.Value, content.Address);
                        break;
                    case NfcPropertyName.INT_TYPE:
                        bankInfo.WriteIntValue(content.Value, content.Address);
                        break;
                    case NfcPropertyName.STRING_TYPE:
                        bankInfo.WriteStringValue(content.Value, content.Address, content.Length);
                        break;
                    case NfcPropertyName.BYTEARRAY_TYPE:
                        bankInfo.WriteByteArrayValue(content.Value, content.Address);
                        break;
                    case NfcPropertyName.BIT_TYPE:
                        byte allByte = string.IsNullOrEmpty(content.AllByteForBitType) ? bankInfo.ReadByteValue(content.Address) : Convert.ToByte(content.AllByteForBitType);
                        bankInfo.WriteBitValue(content.Value, content.Address, content.BitIndex, allByte);
                        break;
                }
            }

            this.writeContentArray = new List<WriteContent>();
            for (int i = 0; i < this.updateBankInfoArray.Count; i++)
            {
                BankInfo bankInfo = this.updateBankInfoArray[i];
                if (!bankInfo.NeedWriteAll && bankInfo.Content.SequenceEqual(readContents[i]))
                {
                    continue;
                }

                bankInfo.Index++;
                UInt16 crc = bankInfo.CrcResult;
                // Content, then index and CRC, both high byte first, as CreatBankInfor reads them.
                byte[] bankData = bankInfo.Content.Concat(new byte[] { (byte)(bankInfo.Index >> 8), (byte)bankInfo.Index, (byte)(crc >> 8), (byte)crc }).ToArray();
                BankConfigure bank = this.cw.BankConfigureArray[i];
                this.writeContentArray.Add(new WriteContent { Address = bank.Address, Content = bankData });
                if (bank.BackUpAddress > 0)
                {
                    this.writeContentArray.Add(new WriteContent { Address = bank.BackUpAddress, Content = bankData });
                }
            }
        }

        /// <summary>
        /// Writes the list made by UpdateWriteContent, main copy before backup. Fail when a write
        /// fails or cb answers false. The field is switched off afterwards.
        /// </summary>
        public WriteResult WriteLoop(ProcessCallback cb)
        {
            if (!this.FindTag(cb))
            {
                return WriteResult.Fail;
            }

            WriteResult result = WriteResult.Success;
            string message = string.Empty;
            for (int i = 0; i < this.writeContentArray.Count; i++)
            {
                if (!cb("Writing...", i * 100 / this.writeContentArray.Count))
                {
                    result = WriteResult.Fail;
                    break;
                }
                if (!NFCRWHandle.WriteNFCData(ref message, this.writeContentArray[i].Content, this.writeContentArray[i].Address))
                {
                    cb(message, -1);
                    result = WriteResult.Fail;
                    break;
                }
            }

            NFCRWHandle.AntennaDisableRFField();
            return result;
        }

        /// <summary>
        /// The layout's entry with that Name, the same object, or null.
        /// </summary>
        public HandleRWContent GetHandleRWContent(string name)
        {
            return this.cw.WriteReadArray.Find(p => p.Name == name);
        }

        private BankInfo GetBankInfo(int bankNo)
        {
            return this.updateBankInfoArray.First(p => p.BankNo == bankNo);
        }

        /// <summary>
        /// One BCD byte as decimal text: 0x80 gives "80", 0xA0 "100", 0xB1 "111".
        /// </summary>
        public string ReadBCDValue(int bankNo, int address)
        {
            byte value = this.ReadByteValue(bankNo, address);
            return ((value >> 4) * 10 + (value & 0x0F)).ToString();
        }

        public string ReadStringValue(int bankNo, int address, int length)
        {
            return this.GetBankInfo(bankNo).ReadStringValue(address, length);
        }

        public ushort ReadUInt16Value(int bankNo, int address)
        {
            return this.GetBankInfo(bankNo).ReadUInt16Value(address);
        }

        public uint ReadUInt32Value(int bankNo, int address)
        {
            return this.GetBankInfo(bankNo).ReadUInt32Value(address);
        }

        public byte ReadByteValue(int bankNo, int address)
        {
            return this.GetBankInfo(bankNo).ReadByteValue(address);
        }

        /// <summary>
        /// The byte read from the tag at the place of the layout's entry with that Name.
        /// </summary>
        public byte ReadByteValue(string name)
        {
            HandleRWContent content = this.GetHandleRWContent(name);
            return this.ReadByteValue(content.BankNo, content.Address);
        }

        public byte[] ReadByteArrayValue(int bankNo, int address, int length)
        {
            return this.GetBankInfo(bankNo).ReadByteArrayValue(address, length);
        }

        /// <summary>
        /// One bit as 0 or 1, so that its text is "0" or "1" as WriteBitValue takes it.
        /// </summary>
        public byte ReadBitValue(int bankNo, int address, int bitIndex)
        {
            return (byte)((this.ReadByteValue(bankNo, address) >> bitIndex) & 0x01);
        }
    }
}
