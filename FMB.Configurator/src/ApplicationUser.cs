namespace FMB.Configurator;

/// <summary>
/// The person using the program. The program has no sign-in, so nothing is known about them.
/// </summary>
public class ApplicationUser
{
}
