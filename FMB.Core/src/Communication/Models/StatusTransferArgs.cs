/*
 * A plain settable bag describing one request: the command to send, the response ids that count as
 * ack or nack, the payload bytes and a response timeout.
 */
using AdvancedCommand = FMB.Core.Helpers.Enums.AdvancedCommand;

namespace FMB.Core.Communication.Models
{
    public class StatusTransferArgs
    {
        public AdvancedCommand.CommandId RequestId { get; set; }
        public AdvancedCommand.ResponseId ResponseAckId { get; set; }
        public AdvancedCommand.ResponseId ResponseNackId { get; set; }
        public byte[] PayloadBytes { get; set; }
        public int ResponseTimeout { get; set; }
    }
}
