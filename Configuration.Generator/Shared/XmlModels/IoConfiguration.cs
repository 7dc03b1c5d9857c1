/*
 * The items of one IO table; ShallowCopy shares the same IoItems list.
 */
namespace Configuration.Generator.Shared.XmlModels;

public class IoConfiguration
{
    public List<IoItem> IoItems { get; set; } = new();

    public object ShallowCopy() => MemberwiseClone();
}
