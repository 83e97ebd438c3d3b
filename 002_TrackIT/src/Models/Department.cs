/*
 * Department list models for Json.NET. Department derives from Prism's BindableBase so that
 * bindings on DepartmentName update when it is reassigned.
 */
using Prism.Mvvm;
using System;
using System.Collections.Generic;

namespace TrackIT.Models
{
    public class RootDepartment
    {
        public int Count { get; set; }
        public List<Department> Departments { get; set; }
    }

    public class Department : BindableBase
    {
        /// <summary>
        /// Like every property here, Sequence is bound by name, and an absent key leaves it at 0.
        /// </summary>
        public int Sequence { get; set; }
        public DateTime LastModified { get; set; }
        public string LastUser { get; set; }
        public int Seq_Group { get; set; }

        /// <summary>
        /// Only DepartmentName raises PropertyChanged. Every other property is an auto-property, so
        /// changing it after binding does not refresh the UI.
        /// </summary>
        string _DepartmentName;
        public string DepartmentName
        {
            get { return _DepartmentName; }
            set { SetProperty(ref _DepartmentName, value); }
        }
        public int Seq_Location { get; set; }
        public string Phone { get; set; }
        public string AlternatePhone { get; set; }
        public int Seq_Priority { get; set; }
        public int Seq_DeptManager { get; set; }
        public string Location { get; set; }
        public string Address { get; set; }
        public string City { get; set; }
        public string PostalCode { get; set; }
        public string State { get; set; }
        public string Country { get; set; }
        public string CountryCode { get; set; }
        public string ManagerID { get; set; }
        public string ManagerFirstName { get; set; }
        public string ManagerLastName { get; set; }
        public string Priority { get; set; }
        public int InActive { get; set; }
    }
}
