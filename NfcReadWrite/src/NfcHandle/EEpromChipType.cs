/*
 * Three EEPROM chip kinds; Uncertain is the last member, value 2.
 */
namespace NfcReadWrite.NfcHandle
{
    public enum EEpromChipType
    {
        ICreference5A_02,
        ICreference4E_0A,
        Uncertain
    }
}
