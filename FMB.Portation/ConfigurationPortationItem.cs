namespace FMB.Portation
{
    /// <summary>
    /// One parameter value, as text, under its parameter id.
    /// </summary>
    public class ConfigurationPortationItem
    {
        public int Id { get; set; }

        public string Value { get; set; }
    }
}
