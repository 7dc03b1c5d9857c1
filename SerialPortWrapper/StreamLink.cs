using Configurator.Shared.Functional;

namespace SerialPortWrapper
{
    /// <summary>
    /// Reading and writing shared by the links whose connection is a byte stream. Bytes that
    /// arrive after a terminated read wait in a buffer for the next read; a write drops them.
    /// </summary>
    public abstract class StreamLink : ILink
    {
        /// <summary>
        /// How long the device must stay silent before a multi-line reply counts as complete.
        /// </summary>
        private const int QuietTime = 200;

        private readonly List<byte> _pending = new List<byte>();

        private readonly byte[] _buffer = new byte[4096];

        private Task<int> _reading;

        private Stream _stream;

        /// <summary>
        /// A new stream (or none) also forgets the read still waiting on the old one.
        /// </summary>
        protected Stream Stream
        {
            get => _stream;
            set
            {
                _stream = value;
                _reading = null;
            }
        }

        public abstract Task<Result> Connect(string portName, CancellationToken cancellationToken);

        public abstract Task<Result> Disconnect(CancellationToken cancellationToken);

        public async Task<Result> WriteAsync(ICommand command, CancellationToken cancellationToken)
        {
            if (Stream == null)
            {
                return Result.Fail("The link is not connected");
            }

            try
            {
                _pending.Clear();
                await Stream.WriteAsync(command.Bytes, cancellationToken).ConfigureAwait(false);
                await Stream.FlushAsync(cancellationToken).ConfigureAwait(false);
                return Result.Ok();
            }
            catch (IOException e)
            {
                return Result.Fail(e.Message);
            }
        }

        public async Task<Maybe<Response>> ReadAsync(CancellationToken cancellationToken)
        {
            while (_pending.Count == 0)
            {
                if (!await ReadMoreAsync(cancellationToken).ConfigureAwait(false))
                {
                    return null;
                }
            }

            while (true)
            {
                using var quietSource = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);
                quietSource.CancelAfter(QuietTime);
                try
                {
                    if (!await ReadMoreAsync(quietSource.Token).ConfigureAwait(false))
                    {
                        break;
                    }
                }
                catch (OperationCanceledException) when (!cancellationToken.IsCancellationRequested)
                {
                    break;
                }
            }

            return Take(_pending.Count);
        }

        public async Task<Maybe<Response>> ReadAsync(CancellationToken cancellationToken, byte[] terminators)
        {
            int index;
            while ((index = _pending.FindIndex(b => terminators.Contains(b))) < 0)
            {
                if (!await ReadMoreAsync(cancellationToken).ConfigureAwait(false))
                {
                    return null;
                }
            }

            return Take(index + 1);
        }

        public async Task<Maybe<Response>> ReadAsync(CancellationToken cancellationToken, int count)
        {
            while (_pending.Count < count)
            {
                if (!await ReadMoreAsync(cancellationToken).ConfigureAwait(false))
                {
                    return null;
                }
            }

            return Take(count);
        }

        /// <summary>
        /// A serial port's stream does not stop a read when the token is cancelled, so the read is
        /// awaited up to the token and, when it outlives it, kept for the next call so no byte is
        /// lost.
        /// </summary>
        private async Task<bool> ReadMoreAsync(CancellationToken cancellationToken)
        {
            if (Stream == null)
            {
                return false;
            }

            var reading = _reading ??= Stream.ReadAsync(_buffer, 0, _buffer.Length);
            try
            {
                var read = await reading.WaitAsync(cancellationToken).ConfigureAwait(false);
                _pending.AddRange(_buffer.Take(read));
                return read > 0;
            }
            finally
            {
                if (reading.IsCompleted)
                {
                    _reading = null;
                }
            }
        }

        private Response Take(int count)
        {
            var bytes = _pending.GetRange(0, count).ToArray();
            _pending.RemoveRange(0, count);
            return new Response(bytes);
        }
    }
}
