/*
 * Drives RWBankInfo against a tag file built in the constructor. The tests cover a full read with
 * the typed readers, a write that touches only changed banks, the choice between a bank's main and
 * backup copy, a bank with both copies damaged, and a callback that stops the loops. A test can
 * change the tag array and write it out again before reading.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using NfcReadWrite.JsonConfigure;
using NfcReadWrite.NfcHandle;
using Xunit;

namespace Ellatro.TouchSetting.Tests
{
    /// <summary>
    /// RWBankInfo driven as NFCRWProcessDlg drives it, over the reader stand-in. The tag holds a
    /// driver with the five-bank layout of NFCRWProcessDlg.FakeConfigureWriteFor5Banks (bank type
    /// 0x2X), every bank stored as content, index and CRC.
    /// </summary>
    [Collection("NfcReader")]
    public class RWBankInfoTests : IDisposable
    {
        private readonly string tagFile = Path.GetTempFileName();
        /// <summary>
        /// 2048 bytes of 0xFF cover every bank and its backup; bytes no bank uses stay 0xFF.
        /// </summary>
        private readonly byte[] tag = Enumerable.Repeat((byte)0xFF, 2048).ToArray();

        public RWBankInfoTests()
        {
            Environment.SetEnvironmentVariable("NFC_STUB_READER", "CR95HF");
            Environment.SetEnvironmentVariable("NFC_STUB_TAG", "1");
            Environment.SetEnvironmentVariable("NFC_STUB_CHIP", "5A");
            Environment.SetEnvironmentVariable("NFC_STUB_FILE", this.tagFile);

            // Each content array is its bank's layout Length less 4, leaving room for two index
            // bytes and two CRC bytes: 44 + 4 = 48 for bank 0, and 76 + 4 = 80 for bank 1.
            byte[] bank0 = new byte[44];
            bank0[0] = 0x21;                                          // bank type
            bank0[1] = 0xB1;                                          // a BCD version
            Encoding.ASCII.GetBytes("4529222000477").CopyTo(bank0, 22); // SAP
            bank0[0x2B] = 0xC0;                                       // id code
            byte[] bank1 = new byte[76];
            // 0x1234 is stored high byte first; 0x05 has bits 0 and 2 set, which read back as 1,
            // 0, 1.
            bank1[0] = 0x12; bank1[1] = 0x34; bank1[2] = 0x55; bank1[3] = 0x05;
            byte[] bank4 = new byte[28];
            new byte[] { 1, 2, 3, 4, (byte)'A', (byte)'B', (byte)'C' }.CopyTo(bank4, 0);
            this.PutBank(0, bank0, 3);
            this.PutBank(48, bank1, 3);
            this.PutBank(128, new byte[44], 3);
            this.PutBank(176, new byte[156], 3);
            this.PutBank(336, bank4, 3);
            // Bank 4's backup at 368 starts as an exact copy of the main copy, with index 3 as
            // well.
            this.PutBank(368, bank4, 3);
            File.WriteAllBytes(this.tagFile, this.tag);
        }

        public void Dispose()
        {
            File.Delete(this.tagFile);
        }

        private void PutBank(int address, byte[] content, int index)
        {
            content.CopyTo(this.tag, address);
            int end = address + content.Length;
            this.tag[end] = (byte)(index >> 8);
            this.tag[end + 1] = (byte)index;
            // The CRC covers the content and the two index bytes and is stored high byte first
            // after them, in the layout CreatBankInfor checks.
            ushort crc = BankInfo.Crc16(this.tag.Skip(address).Take(content.Length + 2).ToArray(), content.Length + 2);
            this.tag[end + 2] = (byte)(crc >> 8);
            this.tag[end + 3] = (byte)crc;
        }

        /// <summary>
        /// Only bank 4 has a backup; the other banks are read and written at one address.
        /// </summary>
        private static ConfigureReadWrite FiveBanks(params HandleRWContent[] entries)
        {
            return new ConfigureReadWrite
            {
                WriteReadArray = entries.ToList(),
                BankConfigureArray = new List<BankConfigure>
                {
                    new BankConfigure { Name = "Bank0", BankNo = 0, Address = 0, Length = 48 },
                    new BankConfigure { Name = "Bank1", BankNo = 1, Address = 48, Length = 80 },
                    new BankConfigure { Name = "Bank2", BankNo = 2, Address = 128, Length = 48 },
                    new BankConfigure { Name = "Bank3", BankNo = 3, Address = 176, Length = 160 },
                    new BankConfigure { Name = "Bank4", BankNo = 4, Address = 336, Length = 32, BackUpAddress = 368 }
                }
            };
        }

        private static bool Go(string message, int progressValue)
        {
            return true;
        }

        private BankInfo TagBank(int bankNo, int address, int length)
        {
            // A copy that fails its CRC gives no BankInfo, so reading Index off the result also
            // checks the CRC.
            return BankInfo.CreatBankInfor(File.ReadAllBytes(this.tagFile).Skip(address).Take(length).ToArray(), bankNo, address);
        }

        [Fact]
        public void ReadingADriverGivesItsTypeAndBanks()
        {
            string hex = string.Empty;
            Assert.True(new RWBankInfo().ReadBackAddressInfo(Go, 0, 48, ref hex));
            // 48 bytes give 96 hex characters; the id code at byte 0x2B starts at character 86.
            Assert.Equal(96, hex.Length);
            Assert.Equal(("21", "C0"), (hex.Substring(0, 2), hex.Substring(0x2B * 2, 2)));

            var rw = new RWBankInfo(FiveBanks(), null);
            Assert.True(rw.ReadLoop(Go, false));

            Assert.Equal(new[] { 0, 1, 2, 3, 4 }, rw.updateBankInfoArray.Select(p => p.BankNo));
            // 0x21 read as BCD is 2 × 10 + 1 = 21, and 0xB1 is 11 × 10 + 1 = 111.
            Assert.Equal(("21", "111"), (rw.ReadBCDValue(0, 0), rw.ReadBCDValue(0, 1)));
            Assert.Equal("4529222000477", rw.ReadStringValue(0, 22, 13));
            Assert.Equal(0x1234, rw.ReadUInt16Value(1, 0));
            Assert.Equal(0x55, rw.ReadByteValue(1, 2));
            Assert.Equal(new byte[] { 1, 0, 1 }, new[] { rw.ReadBitValue(1, 3, 0), rw.ReadBitValue(1, 3, 1), rw.ReadBitValue(1, 3, 2) });
            Assert.Equal(new byte[] { 1, 2, 3, 4 }, rw.ReadByteArrayValue(4, 0, 4));
        }

        [Fact]
        public void WritingADriverWritesTheChangedBanks()
        {
            // The Type strings differ in case, and "Byte" still matches because UpdateWriteContent
            // lowercases them.
            var cw = FiveBanks(
                new HandleRWContent { Name = "ushort", BankNo = 1, Address = 0, Type = "ushort", Value = "1000" },
                new HandleRWContent { Name = "byte", BankNo = 1, Address = 2, Type = "Byte", Value = "9" },
                new HandleRWContent { Name = "bit", BankNo = 1, Address = 3, BitIndex = 1, Type = "bit", Value = "1" },
                new HandleRWContent { Name = "bytes", BankNo = 4, Address = 0, Type = "byte array", Value = "0A0B 0C0D" },
                new HandleRWContent { Name = "string", BankNo = 4, Address = 4, Length = 8, Type = "string", Value = "XYZ" },
                new HandleRWContent { Name = "uint", BankNo = 4, Address = 24, Type = "uint", Value = "305419896" },
                new HandleRWContent { Name = "sap", BankNo = 0, Address = 22, Length = 13, Type = "string", Value = "1111111111111", ReadOnly = true });
            // Records the byte the pre-write hook found on the tag before any entry was applied.
            byte seen = 0;
            RWBankInfo.UpdateDataPreHanldeFunc preHandle = (rwBankInfo, cwHandle) =>
            {
                seen = rwBankInfo.ReadByteValue("byte");
                // The hook replaces the entry's value 9 with the tag's 0x55 + 1 = 86, which is
                // what gets written.
                rwBankInfo.GetHandleRWContent("byte").Value = (seen + 1).ToString();
            };

            var rw = new RWBankInfo(cw, preHandle);
            // needWriteAll is true, as before any write; every bank here passes its CRC, so only
            // the changed banks are written.
            Assert.True(rw.ReadLoop(Go, true));
            rw.UpdateWriteContent();
            Assert.NotEqual(RWBankInfo.WriteResult.Fail, rw.WriteLoop(Go));

            Assert.Equal(0x55, seen);
            var read = new RWBankInfo(cw);
            Assert.True(read.ReadLoop(Go, false));
            // The bit entry sets bit 1 of the 0x05 already there, giving 7.
            Assert.Equal((1000, 0x56, 7), (read.ReadUInt16Value(1, 0), read.ReadByteValue(1, 2), read.ReadByteValue(1, 3)));
            // The text "0A0B 0C0D" is written as four bytes despite the space.
            Assert.Equal(new byte[] { 0x0A, 0x0B, 0x0C, 0x0D }, read.ReadByteArrayValue(4, 0, 4));
            Assert.Equal("XYZ", read.ReadStringValue(4, 4, 8));
            // The last four bytes of a bank's content are written and read like any others.
            Assert.Equal(new byte[] { 0x12, 0x34, 0x56, 0x78 }, read.ReadByteArrayValue(4, 24, 4));
            // The ReadOnly SAP entry is skipped, so the tag keeps its SAP instead of the value set
            // on the entry.
            Assert.Equal("4529222000477", read.ReadStringValue(0, 22, 13));
            // Only the changed banks are written, with a higher index and a valid CRC.
            Assert.Equal(new[] { 3, 4, 3, 3, 4 }, new[] { this.TagBank(0, 0, 48), this.TagBank(1, 48, 80), this.TagBank(2, 128, 48), this.TagBank(3, 176, 160), this.TagBank(4, 336, 32) }.Select(p => p.Index));
            byte[] tagNow = File.ReadAllBytes(this.tagFile);
            // Bank 4 went to both of its addresses with the same bytes.
            Assert.Equal(tagNow.Skip(336).Take(32), tagNow.Skip(368).Take(32));
        }

        [Theory]
        [InlineData(5, false)]
        [InlineData(7, true)]
        public void BankIsReadFromTheBackupWhenItsMainCopyIsOlderOrBad(int mainIndex, bool breakMainCrc)
        {
            // A main copy with index 5 and a good CRC loses to the backup's 6; a main copy with
            // index 7 and one content bit flipped fails its CRC, so the lower-indexed backup still
            // wins.
            this.PutBank(336, new byte[28], mainIndex);
            this.PutBank(368, Enumerable.Repeat((byte)0x11, 28).ToArray(), 6);
            this.tag[336] ^= (byte)(breakMainCrc ? 1 : 0);
            File.WriteAllBytes(this.tagFile, this.tag);

            var rw = new RWBankInfo(FiveBanks());
            Assert.True(rw.ReadLoop(Go, false));

            Assert.Equal((0x11, 6), (rw.ReadByteValue(4, 0), rw.updateBankInfoArray[4].Index));
        }

        [Fact]
        public void BankWithBothCopiesBadFailsTheReadAndIsRewrittenByAWrite()
        {
            // Flipping one content bit in each copy breaks both CRCs.
            this.tag[336] ^= 1;
            this.tag[368] ^= 1;
            File.WriteAllBytes(this.tagFile, this.tag);

            var rw = new RWBankInfo(FiveBanks());
            Assert.False(rw.ReadLoop(Go, false));
            // A failed read leaves updateBankInfoArray as it was, here still empty.
            Assert.Empty(rw.updateBankInfoArray);

            // Before a write the bank is taken without the CRC check and written in full.
            Assert.True(rw.ReadLoop(Go, true));
            rw.UpdateWriteContent();
            Assert.NotEqual(RWBankInfo.WriteResult.Fail, rw.WriteLoop(Go));
            // The bank is written even though no entry changed it, and both copies now hold index
            // 3 + 1 = 4 with a CRC that passes.
            Assert.Equal((4, 4), (this.TagBank(4, 336, 32).Index, this.TagBank(4, 368, 32).Index));
        }

        [Fact]
        public void CallbackAnsweringFalseStopsTheLoops()
        {
            // Only the progress reports (with a message) say stop.
            RWBankInfo.ProcessCallback stop = (message, progressValue) => message == null;
            var rw = new RWBankInfo(FiveBanks(new HandleRWContent { Name = "byte", BankNo = 1, Address = 2, Type = "byte", Value = "9" }));

            // FindTag's polling calls pass a null message and get true, so the tag is found, but
            // the first "Reading" report gets false.
            Assert.False(rw.ReadLoop(stop, false));
            Assert.Empty(rw.updateBankInfoArray);

            Assert.True(rw.ReadLoop(Go, true));
            rw.UpdateWriteContent();
            // The first "Writing..." report stops the loop before any write, so the tag file still
            // matches the bytes it was built from.
            Assert.Equal(RWBankInfo.WriteResult.Fail, rw.WriteLoop(stop));
            Assert.Equal(this.tag, File.ReadAllBytes(this.tagFile));

            // Without a tag, the raw read waits until the callback says stop.
            Environment.SetEnvironmentVariable("NFC_STUB_TAG", "0");
            int calls = 0;
            string hex = string.Empty;
            Assert.False(rw.ReadBackAddressInfo((message, progressValue) => ++calls < 3, 0, 48, ref hex));
            // The reader is connected, so the only callback calls are FindTag's polls: the first
            // two answer true and the third answers false.
            Assert.Equal(3, calls);
        }
    }
}
