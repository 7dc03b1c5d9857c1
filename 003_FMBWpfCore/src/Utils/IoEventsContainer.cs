namespace FMB.WpfCore.Utils;

/// <summary>
/// Holds the handler for mouse-ups on the state items of I/O switches; DependencyFactory sets it to
/// IoEvents.OnItemMouseUp. Its type is the one StateSwitchControl.CreateIo takes.
/// </summary>
public class IoEventsContainer
{
    public Action<object> OnItemMouseUpPredicate { get; set; }
}
