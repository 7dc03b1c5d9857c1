namespace Configuration.Generator.Extensions;

public static class ByteArrayExtensions
{
    /// <summary>
    /// Cuts the array into pieces of chunkSize bytes; the last piece is shorter when the length
    /// is not a multiple of chunkSize.
    /// </summary>
    public static IEnumerable<byte[]> Split(this byte[] source, int chunkSize) => source.Chunk(chunkSize);
}
