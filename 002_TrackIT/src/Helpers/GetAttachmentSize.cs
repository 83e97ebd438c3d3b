/*
 * Formats a byte count as a size string in 1024-based units.
 */
using System;

namespace TrackIT.Helpers
{
    public class GetAttachmentSize
    {
        public static string GetSizeString(long length)
        {
            long KB = 1024;
            long MB = KB * 1024;
            long GB = MB * 1024;
            long TB = GB * 1024;
            double bytes = length;
            // Lengths below 1024, including zero and negatives, keep the raw count with "B".
            string size = "B";
            // Tests from TB down and takes the first unit the length reaches, rounding to two
            // decimals, e.g. 1536 gives "1.5 KB" and 1048576 gives "1 MB".
            if (length >= TB)
            {
                bytes = Math.Round(((double)length / TB), 2);
                size = "TB";
            }
            else if (length >= GB)
            {
                bytes = Math.Round(((double)length / GB), 2);
                size = "GB";
            }
            else if (length >= MB)
            {
                bytes = Math.Round(((double)length / MB), 2);
                size = "MB";
            }
            else if (length >= KB)
            {
                bytes = Math.Round(((double)length / KB), 2);
                size = "KB";
            }
            // Uses the current culture, so the decimal separator may vary.
            return String.Format("{0} {1}", bytes, size);
        }
    }
}
