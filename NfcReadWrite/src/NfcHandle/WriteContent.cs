/*
 * Pairs an integer address with a byte array; Content stays null until it is assigned.
 */
using NfcReadWrite.JsonConfigure;

namespace NfcReadWrite.NfcHandle
{
    /// <summary>
    /// 写内容类
    /// </summary>
    public class WriteContent
    {
        public int Address { get; set; }

        public byte[] Content { get; set; }
    }
}
