/*
 * Data holder for a numeric setting: decimal value, bounds, step size and shown precision, plus
 * key and display text.
 */
namespace Ellatro.TouchSetting.Setting
{
    public class NumberControlParameter
    {
        public decimal Value { get; set; }
        public decimal MaxValue { get; set; }
        public decimal MinValue { get; set; }
        public string KeyName { get; set; }
        public string DisplayContent { get; set; }
        public string DisplayLabel { get; set; }
        public string Unit { get; set; }
        public int DecimalPlaces { get; set; }
        public decimal Increment { get; set; }

        public NumberControlParameter()
        {
            // Value, MaxValue and MinValue are left at the decimal default of 0, so the bounds
            // stay 0 to 0 until they are set.
            DecimalPlaces = 1;
            // The decimal(double) conversion yields exactly 0.1, a step of one tenth that matches
            // the single decimal place set above.
            Increment = new decimal(0.1);
            DisplayContent = string.Empty;
            DisplayLabel = string.Empty;
            Unit = string.Empty;
        }
    }
}
