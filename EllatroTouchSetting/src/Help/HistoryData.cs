/*
 * One row of a burn-history table: serial number, result, handling time, configuration file and
 * content ID.
 */
using System;

namespace Ellatro.TouchSetting.Help
{
    public class HistoryData
    {
        public string SerialNumber { get; set; }
        public string Result { get; set; }
        public DateTime ConfigTM { get; set; }
        public string FileName { get; set; }
        public string contentID { get; set; }
    }
}
