/*
 * Checks NFCRWHandle on its own: which reader it connects to, that written bytes read back as hex
 * on both readers and both chips, that unaligned writes throw, and that inventory fails with no
 * tag. Environment variables choose the readers attached, whether a tag is present, its chip and
 * the file holding its memory.
 */
using System;
using System.IO;
using NfcReadWrite.NfcHandle;
using Xunit;

namespace Ellatro.TouchSetting.Tests
{
    /// <summary>
    /// NFCRWHandle as the program calls it, over the reader stand-in in stubs/. Each test starts with
    /// the CR95HF reader and a blank 5A tag whose memory is kept in a new file.
    /// </summary>
    [Collection("NfcReader")]
    public class NfcReaderTests : IDisposable
    {
        private readonly string tagFile = Path.GetTempFileName();

        /// <summary>
        /// These variables are process-wide, so this class shares the NfcReader collection with
        /// RWBankInfoTests and xUnit runs their tests one at a time.
        /// </summary>
        public NfcReaderTests()
        {
            Environment.SetEnvironmentVariable("NFC_STUB_READER", "CR95HF");
            Environment.SetEnvironmentVariable("NFC_STUB_TAG", "1");
            Environment.SetEnvironmentVariable("NFC_STUB_CHIP", "5A");
            Environment.SetEnvironmentVariable("NFC_STUB_FILE", this.tagFile);
        }

        public void Dispose()
        {
            File.Delete(this.tagFile);
        }

        [Fact]
        public void CheckDriverConnectPrefersCR95HF()
        {
            Environment.SetEnvironmentVariable("NFC_STUB_READER", "CR95HF,ST25R3911");
            Assert.True(NFCRWHandle.CheckDriverConnect());

            // With the ST25R3911 reader gone, inventory still works: the calls go to the CR95HF.
            Environment.SetEnvironmentVariable("NFC_STUB_READER", "CR95HF");
            string message = string.Empty;
            Assert.True(NFCRWHandle.Inventory(ref message));

            Environment.SetEnvironmentVariable("NFC_STUB_READER", "none");
            // With no reader, CheckDriverConnect answers false rather than throwing.
            Assert.False(NFCRWHandle.CheckDriverConnect());
        }

        [Theory]
        [InlineData("CR95HF", "5A", 48)]
        [InlineData("CR95HF", "4E", 1200)]
        [InlineData("ST25R3911", "5A", 48)]
        [InlineData("ST25R3911", "4E", 1200)]
        public void WrittenBytesReadBackAsHex(string reader, string chip, int address)
        {
            Environment.SetEnvironmentVariable("NFC_STUB_READER", reader);
            Environment.SetEnvironmentVariable("NFC_STUB_CHIP", chip);
            string message = string.Empty;
            Assert.True(NFCRWHandle.CheckDriverConnect());
            // Connect and inventory come before any read or write, in the same order FindTag uses.
            Assert.True(NFCRWHandle.Inventory(ref message));

            // The last byte, 0x0F, checks that a byte below 0x10 keeps its leading zero in the
            // hex.
            byte[] content = { 0x00, 0x11, 0x22, 0x33, 0x44, 0x55, 0x66, 0x77, 0x88, 0x99, 0xAA, 0xBB, 0xCC, 0xDD, 0xEE, 0x0F };
            Assert.True(NFCRWHandle.WriteNFCData(ref message, content, address));

            // Reads give uppercase hex, two characters per byte, and a shorter length returns only
            // the first bytes: 4 bytes give 8 characters.
            Assert.Equal("00112233445566778899AABBCCDDEE0F", NFCRWHandle.ReadNFCData(ref message, address, content.Length));
            Assert.Equal("00112233", NFCRWHandle.ReadNFCData(ref message, address, 4));
            Assert.Equal(string.Empty, message);
        }

        [Theory]
        [InlineData("CR95HF", 2, 4)]
        [InlineData("CR95HF", 0, 3)]
        [InlineData("ST25R3911", 2, 4)]
        [InlineData("ST25R3911", 0, 3)]
        public void WriteNFCDataThrowsOnUnalignedStartOrLength(string reader, int startAddress, int length)
        {
            Environment.SetEnvironmentVariable("NFC_STUB_READER", reader);
            string message = string.Empty;
            Assert.True(NFCRWHandle.CheckDriverConnect());

            // A start of 2 or a length of 3 throws, while the 16 bytes at 48 or 1200 above are
            // accepted; Assert.Throws<Exception> matches only that exact type, not a subclass.
            Assert.Throws<Exception>(() => NFCRWHandle.WriteNFCData(ref message, new byte[length], startAddress));
        }

        [Theory]
        [InlineData("CR95HF")]
        [InlineData("ST25R3911")]
        public void InventoryFailsWithoutTag(string reader)
        {
            Environment.SetEnvironmentVariable("NFC_STUB_READER", reader);
            Environment.SetEnvironmentVariable("NFC_STUB_TAG", "0");
            string message = string.Empty;
            // The reader still connects without a tag; only the inventory fails.
            Assert.True(NFCRWHandle.CheckDriverConnect());

            Assert.False(NFCRWHandle.Inventory(ref message));
        }
    }
}
