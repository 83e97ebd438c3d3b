/*
 * Plain priority record with a sequence, an identifier, a description and an integer Duration.
 */
namespace TrackIT.Models
{
    public class Priority
    {
        public int Sequence { get; set; }
        public string PriorityId { get; set; }
        public string Description { get; set; }
        public int Duration { get; set; }
    }
}
