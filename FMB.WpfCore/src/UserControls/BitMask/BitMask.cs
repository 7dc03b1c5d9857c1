namespace FMB.WpfCore.UserControls.BitMask
{
    /// <summary>
    /// How many bits a bit mask input shows.
    /// </summary>
    public enum BitMask
    {
        OneByte = 8
    }
}
