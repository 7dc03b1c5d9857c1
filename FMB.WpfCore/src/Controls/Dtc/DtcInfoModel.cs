/*
 * Holds one trouble code together with the module name translated from its number and code.
 */
using ResourcesLibrary;

namespace FMB.WpfCore.Controls.Dtc;

public class DtcInfoModel
{
    public DtcInfoModel(string dtcNumber, string dtc)
    {
        Dtc = dtc;
        Module = Translator.TranslateDtcModule(dtcNumber, dtc);
    }

    public string Dtc { get; set; }

    public string Module { get; set; }
}
