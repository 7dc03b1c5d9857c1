/*
 * Assembly-level attribute that records brand, branch and revision strings passed to its
 * constructor; the properties are read-only afterwards.
 */
using System;

namespace FMB.Configurator.Utils
{
    [System.AttributeUsage(AttributeTargets.Assembly)]
    public class BuildInformationAttribute : Attribute
    {
        public string Brand { get; }
        public string Branch { get; }
        public string Revision { get; }

        public BuildInformationAttribute(string brand, string branch, string revision)
        {
            Brand = brand;
            Branch = branch;
            Revision = revision;
        }
    }
}
