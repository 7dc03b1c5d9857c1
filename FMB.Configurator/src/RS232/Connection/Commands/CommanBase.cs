/*
 * Base class for text commands. Each one holds a command string, adds a carriage return to it, and
 * encodes the result as ASCII bytes for sending.
 */
using System.Text;
using SerialPortWrapper.Interfaces;

namespace FMB.Configurator.RS232.Connection.Commands
{
    public abstract class CommanBase : ICommand
    {
        public string CommandText { get; private set; }

        protected CommanBase(string commandText)
        {
            CommandText = commandText;
        }

        public virtual string Command
        {
            get { return string.Format("{0}{1}", CommandText, "\r"); }
        }

        public byte[] Bytes
        {
            // Encodes the virtual Command, so any override is what gets sent. Characters outside
            // ASCII become '?'.
            get { return Encoding.ASCII.GetBytes(Command); }
        }
    }
}
