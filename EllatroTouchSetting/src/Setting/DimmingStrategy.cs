namespace Ellatro.TouchSetting.Setting
{
    /// <summary>
    /// 0-10V two-channel strategies: the keys of SettingControl0To10V2Ch05Banks2Ch4's
    /// dimmingStrategyDesc.
    /// </summary>
    public enum DimmingStrategy
    {
        Tunable_White = 0,
        DTW_0_10V_Dimming = 1,
        Dual_0_10V = 2,
        Solo_0_10V_Dimming = 3
    }
}
