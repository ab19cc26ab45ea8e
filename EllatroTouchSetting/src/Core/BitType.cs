namespace Ellatro.TouchSetting.Core
{
    /// <summary>
    /// DMX network resolution, as stored and as indexed in the "16 Bit", "8 Bit" list.
    /// </summary>
    public enum BitType
    {
        BIT16 = 0,
        BIT8 = 1
    }
}
