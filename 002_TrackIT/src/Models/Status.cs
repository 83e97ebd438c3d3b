/*
 * Plain status record bound by property name. Seq_Group is typed object, so its JSON token is kept
 * unconverted, while InActive and StopTheClock are int flags.
 */
using System;

namespace TrackIT.Models
{
    public class Status
    {
        public int Sequence { get; set; }
        public DateTime LastModified { get; set; }
        public string LastUser { get; set; }
        public object Seq_Group { get; set; }
        public string StatusID { get; set; }
        public string StatusDescription { get; set; }
        public int DefaultStatus { get; set; }
        public string State { get; set; }
        public int InActive { get; set; }
        public int StopTheClock { get; set; }
    }
}
