/*
 * Models the links between assignments. RootAssignmentDependencies wraps an array of
 * AssignmentDependencies, and each item has a predecessor side and a successor side with sequence,
 * status, description and ticket fields keyed by number strings. The two header properties format
 * one side as "sequence - description" for display. Only the description wrappers get defaults, so
 * the headers need the payload to supply SeqPredecessor and SeqSuccessor.
 */
using Newtonsoft.Json;
using System;

namespace TrackIT.Models
{
    public class RootAssignmentDependencies
    {
        public  AssignmentDependencies[] AssignmentDependencies { get; set; }
    }

    public class AssignmentDependencies
    {
        [JsonProperty("1")]
        public BaseFieldClass<int> Sequence { get; set; }

        [JsonProperty("2")]
        public BaseFieldClass<DateTime> LastModified { get; set; }

        [JsonProperty("3")]
        public BaseFieldClass<string> LastUser { get; set; }

        [JsonProperty("5")]
        public BaseFieldClass<bool> Inactive { get; set; }      

        [JsonProperty("6")]
        public BaseFieldClass<int> SeqPredecessor { get; set; }

        [JsonProperty("7")]
        public BaseFieldClass<int> SeqSuccessor { get; set; }

        [JsonProperty("8")]
        public BaseFieldClass<string> PredecessorStatus { get; set; }

        [JsonProperty("9")]
        public BaseFieldClass<string> PredecessorStatusID { get; set; }

        [JsonProperty("10")]
        public BaseFieldClass<int> PredecessorStatusSeq { get; set; }

        [JsonProperty("11")]
        public BaseFieldClass<bool> PredecessorInActive { get; set; }

        /// <summary>
        /// Starts as an empty wrapper so PredecessorHeader still formats when key 12 is absent. An
        /// explicit JSON null for this key replaces the wrapper with null.
        /// </summary>
        [JsonProperty("12")]
        public BaseFieldClass<string> PredecessorDescription { get; set; } = new BaseFieldClass<string> { DisplayName = "PredecessorDescription", Value= string.Empty };

        [JsonProperty("13")]
        public BaseFieldClass<int> PredecessorTicket { get; set; }

        [JsonProperty("15")]
        public BaseFieldClass<string> SuccessorStatus { get; set; }

        [JsonProperty("16")]
        public BaseFieldClass<string> SuccessorStatusID { get; set; }

        [JsonProperty("17")]
        public BaseFieldClass<int> SuccessorStatusSeq { get; set; }

        [JsonProperty("18")]
        public BaseFieldClass<bool> SuccessorInActive { get; set; }

        [JsonProperty("19")]
        public BaseFieldClass<string> SuccessorDescription { get; set; } = new BaseFieldClass<string> { DisplayName = "SuccessorDescription", Value = string.Empty };

        [JsonProperty("20")]
        public BaseFieldClass<int> SuccessorTicket { get; set; }

        /// <summary>
        /// SeqSuccessor 40 with description "Install" gives "40 - Install". With the default empty
        /// description the result is "40 - ".
        /// </summary>
        [JsonIgnore]
        public string SuccessorHeader
        {
            get
            {
                return string.Format("{0} - {1}", SeqSuccessor.Value, SuccessorDescription.Value);
            }
        }
        /// <summary>
        /// Mirrors SuccessorHeader for the predecessor side.
        /// </summary>
        [JsonIgnore]
        public string PredecessorHeader
        {
            get
            {
                return string.Format("{0} - {1}", SeqPredecessor.Value, PredecessorDescription.Value);
            }
        }
    }    
}
