/*
 * Routes NFC tag operations to one of two reader back ends, NFCCR95HFRWHandle or
 * NFCST25R3911RWHandle, and writes a daily log file. CheckDriverConnect must run first: it probes
 * the CR95HF driver, then the ST25R3911 one, and records which one answered in tagType. Inventory
 * then fills eEChip through its ref argument, and ReadNFCData and WriteNFCData pass that chip type
 * on, so reads and writes depend on an earlier successful Inventory. All state is held in static
 * fields shared by every caller.
 */
using System;
using System.IO;

namespace NfcReadWrite.NfcHandle
{
    public class  NFCRWHandle
    {
        /// <summary>
        /// Set only by the back end's Inventory through the ref argument, and stays Uncertain until
        /// an inventory succeeds.
        /// </summary>
        static EEpromChipType eEChip = EEpromChipType.Uncertain;
        /// <summary>
        /// Chosen by CheckDriverConnect; while it stays Uncertain, every dispatch below falls back
        /// to the CR95HF back end.
        /// </summary>
        static TagType tagType = TagType.Uncertain;

        /// <summary>
        /// 8 blocks of 4 bytes gives the 32-byte chunk that the ST25R3911 back end uses as its read
        /// unit; that class declares the same values.
        /// </summary>
        public const int readMaxBlockNumber = 8;
        public const int rwByteNum = 4;

        /// <summary>
        /// CR95HF is tried first, so when both drivers answer the ST25R3911 is never selected. On
        /// failure tagType keeps whatever value it had before.
        /// </summary>
        public static bool CheckDriverConnect()
        {
            bool CR95HFDriverIsExist = NFCCR95HFRWHandle.CheckDriverConnect();
            if (CR95HFDriverIsExist)
            {
                tagType = TagType.RequestCR95HF;
                return true;
            }
            else if (NFCST25R3911RWHandle.CheckDriverConnect())
            {
                tagType = TagType.RequestST25R3911;
                return true;
            }

            else
            {
                return false;
            }
        }

        public static bool Inventory(ref string message)
        {
            bool result = false;
            switch (tagType)
            {
                case TagType.RequestCR95HF:
                    result = NFCCR95HFRWHandle.Inventory(ref eEChip, ref message);

                    break;
                case TagType.RequestST25R3911:
                    result = NFCST25R3911RWHandle.Inventory(ref eEChip, ref message);
                    break;
                case TagType.Uncertain:
                    result = NFCCR95HFRWHandle.Inventory(ref eEChip, ref message);
                    break;
                default:
                    break;
            }
            return result;
        }




        /// <summary>
        /// The two back ends take startAddress and eEChip in different argument orders, so each
        /// call below is written out separately.
        /// </summary>
        public static bool WriteNFCData(ref string message, byte[] content, int startAddress, int retryNum = 10)
        {
            bool result = false;
            switch (tagType)
            {
                case TagType.RequestCR95HF:
                    result = NFCCR95HFRWHandle.WriteNFCData(ref message, content, startAddress, eEChip, retryNum);
                    break;
                case TagType.RequestST25R3911:
                    result = NFCST25R3911RWHandle.WriteNFCData(ref message, content, eEChip, startAddress, retryNum);
                    break;
                case TagType.Uncertain:
                    result = NFCCR95HFRWHandle.WriteNFCData(ref message, content, startAddress, eEChip, retryNum);
                    break;
                default:
                    break;
            }
            return result;
        }



        /// <summary>
        /// Returns whatever the back end returns; for the ST25R3911 that is an upper-case hex
        /// string with no separators, or an empty string with the reason in message.
        /// </summary>
        public static string ReadNFCData(ref string message, int startAddress = 0, int size = 512, int retryNum = 3)
        {
            string result = string.Empty;
            switch (tagType)
            {
                case TagType.RequestCR95HF:
                    result = NFCCR95HFRWHandle.ReadNFCData(ref message, eEChip, startAddress, size, retryNum);
                    break;
                case TagType.RequestST25R3911:
                    result = NFCST25R3911RWHandle.ReadNFCData(ref message, eEChip, startAddress, size, retryNum);
                    break;
                case TagType.Uncertain:
                    result = NFCCR95HFRWHandle.ReadNFCData(ref message, eEChip, startAddress, size, retryNum);
                    break;
                default:
                    break;
            }
            return result;
        }

        /// <summary>
        /// Only the ST25R3911 back end has an RF-field switch here; for CR95HF or Uncertain this
        /// does nothing.
        /// </summary>
        public static void AntennaDisableRFField()
        {
            switch (tagType)
            {
                case TagType.RequestCR95HF:
                    break;
                case TagType.RequestST25R3911:
                    NFCST25R3911RWHandle.AntennaDisableRFField();
                    break;
                case TagType.Uncertain:
                    break;
                default:
                    break;
            }

        }



        /// <summary>
        /// Called for every logged step of a block write, so each call pays for a scan of the whole
        /// log folder before appending.
        /// </summary>
        public static void saveLog(string logContent)
        {
            // Paths are built with backslashes, so they resolve as folders only on Windows.
            string fileDir = Environment.CurrentDirectory + @"\Log";
            if (!Directory.Exists(fileDir))
            {
                Directory.CreateDirectory(fileDir);                
            }

            string[] files = Directory.GetFiles(fileDir);

            DateTime dt = DateTime.Now;
            foreach (var f in files)
            {
                DateTime CTime = File.GetCreationTime(f);
                TimeSpan tsNow = new TimeSpan(dt.Ticks);
                TimeSpan tsFile = new TimeSpan(CTime.Ticks);
                // Duration makes the gap absolute, so a creation time in the future also counts.
                // Days counts whole days, so a file is removed only once it is at least 21 days
                // old; for example, a file that is 20 days and 23 hours old is kept.
                TimeSpan ts = tsNow.Subtract(tsFile).Duration();
                if (ts.Days > 20)
                {
                    // A file that cannot be deleted, for example one held open, is skipped without
                    // error.
                    try
                    {
                        File.Delete(f);
                    }
                    catch (Exception)
                    { }
                }
            }

            // The name is built from the current year, month and day as yyyyMMdd, so all calls on
            // one day append to the same file.
            string fileName = fileDir + @"\writeLog-" + dt.Year.ToString("D4") + dt.Month.ToString("D2") + dt.Day.ToString("D2") + ".log";

            if (!File.Exists(fileName))
            {
                FileStream fs1 = File.Create(fileName);
                fs1.Close();

            }

            // Appends the entry and a bare newline as two separate writes; no timestamp is added
            // here, so callers include their own.
            File.AppendAllText(fileName, logContent);
            File.AppendAllText(fileName, "\n");
        }


    }
}
