/*
 * Describes one bank region in the JSON configuration by number, start address, length and backup
 * address; Name is the only member marked required.
 */
using System.Runtime.Serialization;

namespace NfcReadWrite.JsonConfigure
{
    [DataContract]
    public class BankConfigure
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
        public int BackUpAddress { get; set; }
    }
}
