/*
 * RootCategory wraps the category list and its Count for Json.NET, which binds Category's plain
 * properties by name.
 */
using System;
using System.Collections.Generic;

namespace TrackIT.Models
{
    public class RootCategory
    {
        public int Count { get; set; }
        public List<Category> Categories { get; set; }
    }

    public class Category
    {
        /// <summary>
        /// Code is typed object, so Json.NET keeps whatever token arrives: a string or number stays
        /// a primitive, and an object or array becomes a JToken.
        /// </summary>
        public object Code { get; set; }
        public string Description { get; set; }
        public string FullPath { get; set; }
        public int Children { get; set; }
        public int Parent { get; set; }
        public int InActive { get; set; }
        public bool IsSystem { get; set; }
        public int Id { get; set; }
        public int Sequence { get; set; }
        public DateTime LastModified { get; set; }
        public string LastUser { get; set; }
        public string CategoryName { get; set; }
        public int RequireFollowUp { get; set; }
        public int Seq_Priority { get; set; }
        public string Priority { get; set; }
        public int DisplayInSelfService { get; set; }
    }
}
