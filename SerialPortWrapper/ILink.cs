using Configurator.Shared.Functional;

namespace SerialPortWrapper
{
    /// <summary>
    /// A byte channel to one device. Reads wait until the token is cancelled; callers bound them
    /// with a timeout.
    /// </summary>
    public interface ILink
    {
        Task<Result> Connect(string portName, CancellationToken cancellationToken);

        Task<Result> Disconnect(CancellationToken cancellationToken);

        Task<Result> WriteAsync(ICommand command, CancellationToken cancellationToken);

        /// <summary>
        /// Reads everything the device sends until it has been quiet for a moment, for replies of
        /// several lines.
        /// </summary>
        Task<Maybe<Response>> ReadAsync(CancellationToken cancellationToken);

        /// <summary>
        /// Reads up to and including the first byte that is one of the terminators.
        /// </summary>
        Task<Maybe<Response>> ReadAsync(CancellationToken cancellationToken, byte[] terminators);

        /// <summary>
        /// Reads exactly count bytes, for binary frames whose length is known from their header.
        /// </summary>
        Task<Maybe<Response>> ReadAsync(CancellationToken cancellationToken, int count);
    }
}
