namespace FMB.Core.MvvmBuilder.Interfaces;

/// <summary>
/// Marks a parameter value with its own text form, such as a MAC address or a PIN.
/// </summary>
public interface IParameter
{
}
