/*
 * One id and value pair inside a set-parameters command.
 */
namespace FMB.Configurator.RS232.Connection.Commands.StoreConfiguration
{
    public class SetParameter
    {
        public int Id { get; private set; }
        public object Value { get; private set; }

        /// <summary>
        /// Example: id 101 with value 5 gives "101:5". A null value gives "101:", and numbers are
        /// formatted with the current culture.
        /// </summary>
        public string CommandText
        {
            get { return string.Format("{0}:{1}", Id, Value); }
        }

        public SetParameter(int id, object value)
        {
            Id = id;
            Value = value;
        }
    }
}
