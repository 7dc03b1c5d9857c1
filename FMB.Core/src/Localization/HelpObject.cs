/*
 * Holds a help entry's title, description header and body text.
 */
namespace FMB.Core.Localization
{
    public class HelpObject
    {
        public string Title { get; set; }
        public string DescriptionHeader { get; set; }
        public string DescriptionBody { get; set; }
    }
}
