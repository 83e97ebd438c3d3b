/*
 * Holds either a single assignment or a list of assignments, depending on which key the response
 * carries.
 */
using System.Collections.Generic;

namespace TrackIT.Models
{
    public class RootAssignments
    {
        public Assignments Assignments { get; set; }
        public List<Assignments> AssignmentList { get; set; }
    }
}
