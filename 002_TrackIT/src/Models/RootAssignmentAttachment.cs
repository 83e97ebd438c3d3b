/*
 * Attachment list model. Each AssignmentAttachment starts with non-null FileSize, FileName and
 * URLLink wrappers, and FullAttachment joins the name and size into one display line using
 * GetAttachmentSize.GetSizeString.
 */
using Newtonsoft.Json;
using TrackIT.Helpers;

namespace TrackIT.Models
{
    public class RootAssignmentAttachment
    {
        public AssignmentAttachment[] AssignmentAttachments { get; set; }
    }

    public class AssignmentAttachment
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
        /// A missing or empty file name gives "" whatever the size. Otherwise the result is the
        /// name followed by the GetSizeString text in parentheses.
        /// </summary>
        [JsonIgnore]
        public string FullAttachment { get { if (FileName == null || string.IsNullOrEmpty(FileName.Value))
                    return "";
                else
                    return FileName.Value + " (" + GetAttachmentSize.GetSizeString(FileSize.Value)+ ")"; } }
    }
}
