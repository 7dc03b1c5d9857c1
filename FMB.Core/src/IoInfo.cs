/*
 * Plain data holder for one IO parameter: a label, a numeric id, four decimal bounds and an
 * optional named list of collection items. It has no behavior of its own.
 */
using System.Collections.Generic;
using System.Diagnostics;
using Configuration.Generator.Shared.XmlModels;

namespace FMB.Core
{
    [DebuggerDisplay("IoItem ParameterId={ParameterId}, Label = {Label}")]
    public class IoInfo
    {
        public string Label { get; set; }

        public int ParameterId { get; set; }

        public decimal LowMin { get; set; }
        
        public decimal HighMin { get; set; }

        public decimal LowMax { get; set; }

        public decimal HighMax { get; set; }

        public string CollectionName { get; set; }

        public List<CollectionItem> CollectionItems { get; set; }
    }
}
