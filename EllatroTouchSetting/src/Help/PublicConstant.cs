namespace Ellatro.TouchSetting.Help
{
    public class PublicConstant
    {
        /// <summary>
        /// DALI curve codes as stored on the tag: 0 is logarithmic, any other value linear.
        /// </summary>
        public enum DimmingCurve
        {
            LOG1000 = 0
        }
    }
}
