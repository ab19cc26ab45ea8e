namespace Ellatro.TouchSetting.Core
{
    /// <summary>
    /// ComboControlVM.NumberCheck values: 0 leaves the text unchecked.
    /// </summary>
    public enum CheckType
    {
        PERCENT = 1
    }
}
