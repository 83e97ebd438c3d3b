/*
 * Attachment models bound by property name through Json.NET. FullAttachment combines the name and
 * the link into display text.
 */
using System;
using Newtonsoft.Json;

namespace TrackIT.Models
{
    public class RootAttachments
    {
        public Attachment Attachment { get; set; }

        public Attachment[] Attachments { get; set; }
    }

    public class Attachment
    {
        public int OwnerFieldSequence { get; set; }
        public int Incident { get; set; }
        public string Name { get; set; }
        public long Size { get; set; }
        /// <summary>
        /// Content and RawContent are typed object, so Json.NET keeps whatever token arrives
        /// without converting it.
        /// </summary>
        public object Content { get; set; }
        public DateTime CreationDate { get; set; }
        public DateTime LastModifiedDate { get; set; }
        public string LastModifiedBy { get; set; }
        public string URLLink { get; set; }
        public object RawContent { get; set; }
        public bool IsSystem { get; set; }
        public int Id { get; set; }

        /// <summary>
        /// Name "a.pdf" with link "x" gives "a.pdf (x)". With only one of the two set, that one is
        /// returned alone. With neither set, URLLink is returned as it is, which may be null.
        /// </summary>
        [JsonIgnore]
        public string FullAttachment { 
            get {
                if(string.IsNullOrEmpty(Name))
                {
                    return URLLink;
                }
                else if (string.IsNullOrEmpty(URLLink))
                {
                    return Name;
                } else
                {
                    return Name + " (" + URLLink + ")";
                }
            }
        }
    }
}
