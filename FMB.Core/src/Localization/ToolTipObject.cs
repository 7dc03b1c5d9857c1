namespace FMB.Core.Localization
{
    /// <summary>
    /// What a parameter's tooltip shows: a header, a body, an optional longer description that
    /// also feeds the help panel, and the parameter id unless there is none.
    /// </summary>
    public class ToolTipObject
    {
        public ToolTipObject(string id, string header, string body = "", string description = "")
        {
            Id = id;
            ToolTipHeader = header;
            ToolTipBody = body;
            Description = description;
        }

        public string Id { get; }

        public string ToolTipHeader { get; }

        public string ToolTipBody { get; }

        public string Description { get; }

        public bool InfoAvailable => !string.IsNullOrEmpty(ToolTipHeader) || !string.IsNullOrEmpty(ToolTipBody);

        public bool Parameterless => string.IsNullOrEmpty(Id);

        public bool HaveDescription => !string.IsNullOrEmpty(Description);

        public HelpObject HelpObject => new HelpObject
        {
            Title = ToolTipHeader,
            DescriptionHeader = ToolTipBody,
            DescriptionBody = Description
        };
    }
}
