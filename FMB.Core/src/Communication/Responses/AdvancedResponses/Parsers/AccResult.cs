namespace FMB.Core.Communication.Responses.AdvancedResponses.Parsers
{
    /// <summary>
    /// One accelerometer sample: acceleration along the three axes, in the device's raw units.
    /// </summary>
    public sealed class AccResult
    {
        public AccResult(short x, short y, short z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public short X { get; }

        public short Y { get; }

        public short Z { get; }
    }
}
