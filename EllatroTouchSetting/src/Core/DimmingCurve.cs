namespace Ellatro.TouchSetting.Core
{
    /// <summary>
    /// DMX curve codes as stored on the tag (0 Linear, 1 Gamma, 2 Logarithmic, 3 Square).
    /// DMX_STATIC_WHITE is a strategy page index, not a curve: the third of the three DMX pages,
    /// the one that offers only 8 bit.
    /// </summary>
    public enum DimmingCurve
    {
        GAMMA = 1,
        DMX_LOGARITHMIC = 2,
        DMX_SQUARE = 3,
        DMX_STATIC_WHITE = 2
    }
}
