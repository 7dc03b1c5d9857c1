namespace FMB.WpfCore.Utils;

/// <summary>
/// Holds the handler for mouse-ups on the state items of I/O switches, of the type that
/// StateSwitchControl.CreateIo takes; DependencyFactory sets it to IoEvents.OnItemMouseUp.
/// </summary>
public class IoEventsContainer
{
    public Action<object> OnItemMouseUpPredicate { get; set; }
}
