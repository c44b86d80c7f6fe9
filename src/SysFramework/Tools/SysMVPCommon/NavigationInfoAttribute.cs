using System;


namespace SysFramework.Tools.SysMVPCommon
{
    /// <summary>
    /// Marks MVP form with Name of the parent container-form for navigation lookup
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public class NavigationInfoAttribute : Attribute
    {
        private String name;
        private String parentcontainer;

        /// <summary>
        /// Setters stay public, so named arguments in the attribute usage can override either
        /// value.
        /// </summary>
        public String Name { get => name; set => name = value; }
        public String ParentContainer { get => parentcontainer; set => parentcontainer = value; }

        /// <summary>
        /// Both values are stored as given with no null or empty check, so lookups must handle a
        /// missing name or parent container themselves.
        /// </summary>
        public NavigationInfoAttribute(string name, string parentcontainer)
        {
            this.Name = name;
            this.ParentContainer = parentcontainer;
        }
    }

}
