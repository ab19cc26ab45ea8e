/*
 * Three tag kinds, numbered 0 to 2, with Uncertain as the last.
 */
namespace NfcReadWrite.NfcHandle
{
    /// <summary>
    /// 标签类型
    /// </summary>
    public enum TagType
    {
        RequestCR95HF,
        RequestST25R3911,
        Uncertain
    }
}
