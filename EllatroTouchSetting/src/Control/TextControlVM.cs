/*
 * View model for a text box holding one value as a string, checked against string bounds Minimum
 * and Maximum in the way chosen by type: Int32, Double, trimmed string length, hex byte count or
 * uint. The constructor hooks NumberalidateHandler and NumberDataCheck into ControlVM's Validate
 * and DataCheckHandle, so binding-group validation (NumberRules) and per-property checks share one
 * rule set. NumberalidateHandler also copies the result into the static ControlVM.ErrorMessage.
 */
using System.Windows.Controls;
using System.Collections.Generic;
using System;
 

namespace Ellatro.TouchSetting.Control
{
    /// <summary>
    /// TextBox vm for set single value 
    /// </summary>
    public class TextControlVM : ControlVM
    {
        /// <summary>
        /// Picks the branch of NumberDataCheck; any other type skips range checking.
        /// </summary>
        public Type type { get; set; }
        /// <summary>
        /// Parsed per type when checking; for string and byte[] the bounds are lengths.
        /// </summary>
        public string Maximum { get; set; }
        public string Minimum { get; set; }
        /// <summary>
        /// Exact string matches of Value that bypass range checking.
        /// </summary>
        public string[] IgnoreError { get; set; }

        /// <summary>
        /// When false, both checks report no error.
        /// </summary>
        public bool Check { get; set; }

        private string value;
        [Value(true)]
        public string Value
        {
            get { return value; }
            set
            {
                this.value = value;
                this.OnPropertyChanged("Value");
            }
        }

        public ValidationResult NumberalidateHandler(System.Globalization.CultureInfo cultureInfo)
        {

            if (!Check)
            {
                return new ValidationResult(true, null);
            }

            // NumberDataCheck never reads the column name; it always checks the value field.
            string result = this.NumberDataCheck("Value");
            // ErrorMessage is static, so this replaces the message left by any other control; an
            // empty result clears it.
            ControlVM.ErrorMessage = result;
            if (string.IsNullOrEmpty(result))
            {
                return new ValidationResult(true, null);
            }
            else
                return new ValidationResult(false, result);
        }


        /// <summary>
        /// Parses space-separated hex byte pairs, e.g. "0A1B 2C" gives {0x0A, 0x1B, 0x2C}. It
        /// returns null for null, blank or odd-length tokens and for non-hex digits.
        /// </summary>
        public static byte[] GetContentFromString(String text)
        {

            List<byte> data = new List<byte>();

            try
            {
                string str = text.Trim();


                if (str == null || string.IsNullOrEmpty(str) || string.IsNullOrWhiteSpace(str))
                {
                    return null;
                }


                // A run of spaces yields empty tokens, which have even length and add nothing, so
                // "0A  1B" still parses.
                string[] datas = str.Split(' ');
                foreach (string da in datas)
                {


                    if (da.Length % 2 != 0)
                    {
                        return null;
                    }

                    for (int i = 0; i < da.Length; i += 2)
                    {
                        // Each two-character slice is read as base 16; a bad digit throws
                        // FormatException, caught below.
                        byte d = Convert.ToByte(da.Substring(i, 2), 16);
                        data.Add(d);
                    }
                }


            }
            catch (Exception)
            {
                return null;
            }


            return data.ToArray();

        }

        public string NumberDataCheck(string columnName)
        {
            //this propetyname is for Value

            if (!Check)
            {
                return string.Empty;
            }

            // If either bound is unset, the value is not checked at all.
            if (string.IsNullOrEmpty(Maximum) || string.IsNullOrEmpty(Minimum))
            {
                return string.Empty;
            }
            if (IgnoreError != null)
            {
                foreach (var IE in IgnoreError)
                {
                    if (IE.Equals(value))
                    {
                        return string.Empty;
                    }
                }
            }


            try
            {
                if (type == typeof(Int32))
                {

                    // E.g. Minimum "0", Maximum "100" and Value "150" return the range message,
                    // while "abc" throws and returns "Invalid Value".
                    int val = Convert.ToInt32(value);
                    var max = Convert.ToInt32(Maximum);
                    int min = Convert.ToInt32(Minimum);
                    if (val < min || val > max)
                    {
                        return "Value must be between " + Minimum.ToString()
                           + " and " + Maximum.ToString();
                    }
                }
                else if (type == typeof(Double))
                {
                    double val = Convert.ToDouble(value);
                    var max = Convert.ToDouble(Maximum);
                    double min = Convert.ToDouble(Minimum);
                    if (val < min || val > max)
                    {
                        return "Value must be between " + Minimum.ToString()
                         + " and " + Maximum.ToString();
                    }
                }
                else if (type == typeof(string))

                {
                    int max = Convert.ToInt32(Maximum);
                    int min = Convert.ToInt32(Minimum);
                    // Empty text passes whatever the minimum; otherwise the trimmed length must
                    // fit, e.g. bounds 1..8 reject " abcdefghi " (9 characters).
                    if (!string.IsNullOrEmpty(value))
                    {
                        var val = value.Trim();
                        if (val.Length > max || val.Length < min)
                        {
                            return "string length must be between "
                                + Minimum.ToString()
                                + " and " + Maximum.ToString();
                        }
                    }
                }

                else if (type == typeof(byte[]))
                {
                    var max = Convert.ToInt32(Maximum);
                    int min = Convert.ToInt32(Minimum);


                    // A null value throws here and is reported as "Invalid Value"; the bounds
                    // count bytes, so "0A 1B" has length 2.
                    var val = value.Trim();
                    var data = GetContentFromString(val);
                    if (data == null)
                    {
                        return "string wrong format ";
                    }
                    if (data.Length > max || data.Length < min)
                    {
                        return "string length must be between "
                            + Minimum.ToString()
                            + " and " + Maximum.ToString();
                    }

                }

                else if (type == typeof(uint))
                {
                    uint max = Convert.ToUInt32(Maximum);
                    // Minimum is read as signed and widened to long for the comparison with the
                    // unsigned value; a negative Value makes ToUInt32 throw, which gives "Invalid
                    // Value".
                    var min = Convert.ToInt32(Minimum);
                    if (!string.IsNullOrEmpty(value))
                    {
                        var val = Convert.ToUInt32(value);
                        if (val > max || val < (long)min)
                        {
                            return "Value must be between " + Minimum.ToString()
                                + " and " + Maximum.ToString();
                        }
                    }
                }

            }

            catch (Exception)
            {
                return "Invalid Value";
            }
            return string.Empty;
        }
        /// <summary>
        /// Registers this type's checks with the base class so NumberRules and property-level
        /// checks reach them.
        /// </summary>
        public TextControlVM()
        {
            this.Validate += this.NumberalidateHandler;
            this.DataCheckHandle += this.NumberDataCheck;
        }
    }
}
