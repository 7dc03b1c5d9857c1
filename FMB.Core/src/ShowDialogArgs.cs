/*
 * Plain settings bag of three strings, a directory, a filter and a title, with no behavior.
 */
namespace FMB.Core
{
    public class ShowDialogArgs
    {
        public string InitialDirectory { get; set; }
        public string Filter { get; set; }
        public string Title { get; set; }
    }
}
