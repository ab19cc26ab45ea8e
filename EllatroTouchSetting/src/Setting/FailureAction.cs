namespace Ellatro.TouchSetting.Setting
{
    /// <summary>
    /// DMX failure action as stored on the tag: 0 holds the last level, 1 sets the failure level.
    /// </summary>
    public enum FailureAction
    {
        HOLD = 0,
        SETLEVEL = 1
    }
}
