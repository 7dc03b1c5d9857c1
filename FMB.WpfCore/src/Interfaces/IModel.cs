namespace FMB.WpfCore.Interfaces;

/// <summary>
/// Marks the model of a screen.
/// </summary>
public interface IModel;
