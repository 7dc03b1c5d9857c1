namespace SerialPortWrapper
{
    /// <summary>
    /// One key and value parsed out of a device reply.
    /// </summary>
    public class ResponseValue
    {
        public ResponseValue(object key, object value)
        {
            Key = key;
            Value = value;
        }

        public object Key { get; }

        public object Value { get; }
    }
}
