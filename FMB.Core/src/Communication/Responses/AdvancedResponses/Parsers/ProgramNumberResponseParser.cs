/*
 * Interprets a program-number response by its payload length and content. It produces a
 * ProgramNumberResponse whose State names the case that applied and whose Numbers is filled only
 * for a completed scan. An empty payload, a single 0x01 or 0x02 byte, or words that are all 0xFFFF
 * each map to a state without numbers.
 */
using Configurator.Shared.Functional;
using Configuration.Generator.Extensions;
using SerialPortWrapper;
using System;
using System.Collections.Generic;
using System.Linq;

namespace FMB.Core.Communication.Responses.AdvancedResponses.Parsers
{
    public class ProgramNumberResponse
    {
        public readonly List<ushort> Numbers;
        public readonly ProgramNumberState State;

        public ProgramNumberResponse(ProgramNumberState state, List<ushort> numbers = null)
        {
            State = state;
            Numbers = numbers;
        }
    }

    public static class ProgramNumberResponseParser
    {
        public static Result<ProgramNumberResponse> GetValue(AdvancedResponse response)
        {
            // There is no null check, so the response must be non-null before this is called.
            if (!response.IsValid)
                return Result.Fail<ProgramNumberResponse>("Invalid response");

            if (response.PayloadLength == 0)
                return Result.Ok(new ProgramNumberResponse(ProgramNumberState.CanBusNotConnected));

            if (response.PayloadLength == 1)
            {
                if (response.Payload[0] == 0x01)
                    return Result.Ok(new ProgramNumberResponse(ProgramNumberState.AutoScanStarted));
                if (response.Payload[0] == 0x02)
                    return Result.Ok(new ProgramNumberResponse(ProgramNumberState.AutoScanInProgress));
            }

            try
            {
                List<ushort> numbers = response.Payload
                    .Split(2)
                    .Select(separateId => EndianBitConverter.ToUInt16(separateId, 0))
                    .ToList();

                // Each 2-byte word becomes one number. For the words 0x0012, 0xFFFF, 0x0034, the
                // 0xFFFF entry is dropped and Complete carries 0x0012 and 0x0034. Words that are
                // all 0xFFFF give Timeout instead.
                if (numbers.All(x => x.Equals(0xFFFF)))
                    return Result.Ok(new ProgramNumberResponse(ProgramNumberState.Timeout));

                numbers.RemoveAll(x => x == 0xFFFF);

                return Result.Ok(new ProgramNumberResponse(ProgramNumberState.Complete, numbers));
            }
            catch (Exception ex)
            {
                // Any exception while splitting or converting becomes a failed Result carrying the
                // exception's message.
                return Result.Fail<ProgramNumberResponse>(ex.Message);
            }
        }
    }
}
