/*
 * Assembly-level attribute whose constructor fixes a brand, a branch and an integer revision,
 * exposed as read-only properties for reflection.
 */
using System;

namespace FMB.Core.Utils
{
    [AttributeUsage(AttributeTargets.Assembly)]
    public class BuildInformationAttribute : Attribute
    {
        public BuildInformationAttribute(string brand, string branch, int revision)
        {
            Brand = brand;
            Branch = branch;
            Revision = revision;
        }

        public string Brand { get; }
        public string Branch { get; }
        public int Revision { get; }
    }
}
