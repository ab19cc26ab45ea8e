namespace Ellatro.TouchSetting.Setting
{
    /// <summary>
    /// DALI 4-channel strategies as stored on the tag; each name ends in its value.
    /// </summary>
    public enum DimmingStrategyTCEnum
    {
        DefaultChannel_0 = 0,
        SOLO_1 = 1,
        DT6_2 = 2,
        DT8_4 = 4
    }
}
