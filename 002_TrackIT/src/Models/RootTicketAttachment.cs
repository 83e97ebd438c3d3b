/*
 * Ticket and solution attachment lists share TicketAttachment. Its FileSize, FileName and URLLink
 * start as non-null wrappers, and FullAttachment pairs the name with its size text from
 * GetAttachmentSize.GetSizeString.
 */
using Newtonsoft.Json;
using TrackIT.Helpers;

namespace TrackIT.Models
{
    public class RootTicketAttachment
    {
        public int Count { get; set; }
        public TicketAttachment[] TicketAttachments { get; set; }
    }

    /// <summary>
    /// Uses the same item type as RootTicketAttachment, but under the SolutionAttachments key and
    /// without a count.
    /// </summary>
    public class RootSolutionAttachment
    {
        public TicketAttachment[] SolutionAttachments { get; set; }
    }

    public class TicketAttachment
    {
        [JsonProperty("1")]
        public BaseFieldClass<int> Sequence { get; set; }

        [JsonProperty("6")]
        public BaseFieldClass<long> FileSize { get; set; } = new BaseFieldClass<long> { DisplayName = "FileSize", Value = 0 };

        [JsonProperty("7")]
        public BaseFieldClass<string> FileName { get; set; } = new BaseFieldClass<string> { DisplayName = "FileName", Value = string.Empty };

        [JsonProperty("14")]
        public BaseFieldClass<string> URLLink { get; set; } = new BaseFieldClass<string> { DisplayName = "URLLink", Value = string.Empty };

        /// <summary>
        /// Gives "" when there is no file name, even if a URL link is set, because URLLink is not
        /// used here.
        /// </summary>
        [JsonIgnore]
        public string FullAttachment { get { if (FileName == null || string.IsNullOrEmpty(FileName.Value))
                    return "";
                else
                    return FileName.Value + " (" + GetAttachmentSize.GetSizeString(FileSize.Value)+ ")"; } }
    }
}
