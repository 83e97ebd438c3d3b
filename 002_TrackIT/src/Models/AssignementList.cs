/*
 * Holds a deserialized set of assignments, with Count alongside the Assignments list.
 */
using System.Collections.Generic;

namespace TrackIT.Models
{
    public class AssignementList
    {
        public int Count { get; set; }

        public List<Assignments> Assignments { get; set; }
    }
}
