/*
 * Holds device details parsed from a reply, or an error message. The list constructor reads the
 * integer keys 0 to 7 into firmware, configuration and hardware versions, IMEI, active SIM, both
 * SIM statuses and retries left, and ignores any other key. The string constructor marks the info
 * as unavailable and keeps only the message.
 */
using System.Collections.Generic;
using SerialPortWrapper.Response;

namespace FMB.Configurator.RS232.Connection.Response
{
    public class DeviceInfo
    {
        public string HwVersion { get; private set; }
        public string Imei { get; private set; }
        public string ConfigurationVersion { get; private set; }
        public string FirmwareVersion { get; private set; }

        public int ActiveSim { get; private set; }
        public string Sim1Status { get; private set; }
        public string Sim2Status { get; private set; }
        public int ActiveSimRetryLeft { get; private set; }

        public string ErrorMessage { get; set; }

        public bool InfoAvaliable { get; set; }

        public DeviceInfo(IEnumerable<ResponseValue> responseValues)
        {
            // A null list leaves InfoAvaliable false and every property at its default. An empty
            // list still sets InfoAvaliable to true.
            if (responseValues == null) return;
            InfoAvaliable = true;
            foreach (var responseValue in responseValues)
            {
                if(responseValue.Value == null) continue;

                int responseKey;
                // Keys that do not parse as integers are skipped. When a key repeats, the later
                // value overwrites the earlier one.
                var canParseToInt = int.TryParse(responseValue.Key.ToString(), out responseKey);

                if (canParseToInt)
                {
                    // String values are stored as received, without trimming.
                    var value = responseValue.Value.ToString();
                    if (responseKey == 0)
                        FirmwareVersion = value;

                    if (responseKey == 1)
                        ConfigurationVersion = value;

                    if (responseKey == 2)
                        HwVersion = value;

                    if (responseKey == 3)
                        Imei = value;

                    if (responseKey == 4)
                    {
                        var intValue = 0;

                        // A value that is not a number leaves ActiveSim at 0; "1" gives 2.
                        if(int.TryParse(value, out intValue))
                        {
                            ActiveSim = intValue + 1; // device response value format is 0 = SIM1, 1 = SIM2, and since we want it to be 1 and 2, we add 1;
                        }
                        
                    }
                     
                    if (responseKey == 5)
                        Sim1Status = value;

                    if (responseKey == 6)
                        Sim2Status = value;

                    if (responseKey == 7)
                    {
                        var intValue = 0;

                        // As with key 4, a value that fails to parse leaves the count at 0.
                        if(int.TryParse(value, out intValue))
                        {
                            ActiveSimRetryLeft = intValue;
                        }
                    }
                       
                }
            }
            
        }


        public DeviceInfo(string errorMessage) 
        {
            InfoAvaliable = false;
            ErrorMessage = errorMessage;
        }
    }
}
