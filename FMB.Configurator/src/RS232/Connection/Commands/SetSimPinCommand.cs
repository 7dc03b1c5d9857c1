/*
 * Command that carries a SIM number and a PIN, both appended after the base text.
 */
namespace FMB.Configurator.RS232.Connection.Commands
{
    public class SetSimPinCommand : CommanBase
    {
        public string SimNum { get; private set; }
        public string Pin { get; private set; }

        public SetSimPinCommand(string simNum, string pin) : base(":cfg_pin")
        {
            SimNum = simNum;
            Pin = pin;
        }

        /// <summary>
        /// Example: simNum "1" and pin "1234" give ":cfg_pin:1,1234" plus a carriage return. Both
        /// values are inserted unchecked.
        /// </summary>
        public override string Command
        {
            get { return string.Format("{0}:{1},{2}{3}", CommandText, SimNum, Pin, "\r"); }
        }
    }
}
