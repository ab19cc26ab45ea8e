/*
 * One named configuration item: its bank, address, length and bit position, the Type string that
 * says how to read it, its value with bounds, and read-only and visibility flags.
 */
using System;
using System.Runtime.Serialization;

namespace NfcReadWrite.JsonConfigure
{
    [DataContract]
    public class HandleRWContent
    {       
        [DataMember(Order = 0, IsRequired = true)]
        public string Name { get; set; }
        [DataMember]
        public int BankNo { get; set; }
        [DataMember]
        public int Address { get; set; }
        [DataMember]
        public int Length { get; set; }
        [DataMember]
        public int BitIndex { get; set; }
        [DataMember]
        public string Type { get; set; }
        [DataMember]
        public string AllByteForBitType { get; set; }
        /// <summary>
        /// Value and both bounds are strings, so items of every Type share one JSON shape.
        /// </summary>
        [DataMember]
        public string Value { get; set; }
        [DataMember]
        public string MaxValue { get; set; }
        [DataMember]
        public string MinValue { get; set; }
        [DataMember]
        public bool ReadOnly { get; set; }
        [DataMember]
        public bool Visible { get; set; }
    }
}
