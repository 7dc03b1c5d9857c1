/*
 * Turns a SIM operation result code into a readable message and a success flag, and keeps the
 * operation code as received.
 */
namespace FMB.Core.Communication;

public class SimOperationInfo
{
    public SimOperationInfo(string operationCode, string resultCode)
    {
        OperationCode = operationCode;
        Success = false;

        // Codes are compared as exact strings: only "0" means success, and anything outside "0" to
        // "6", including "00", gives "Unknown error".
        switch (resultCode)
        {
            // SIM operation result codes
            case "0":
                Result = "Success";
                Success = true;
                break;
            case "1":
                Result = "Bad arguments";
                break;
            case "2":
                Result = "Modem not ready can’t do requested operation";
                break;
            case "3":
                Result = "Operation error";
                break;
            case "4":
                Result = "Operation timeout";
                break;
            case "5":
                Result = "File System error";
                break;
            case "6":
                Result = "Change SIM Error (SLOT). (not dual SIM capable hardware ?)";
                break;
            default:
                Result = "Unknown error";
                break;
        }
    }

    /// <summary>
    /// Private setters fix all three values at construction.
    /// </summary>
    public string OperationCode { get; private set; }

    public string Result { get; private set; }

    public bool Success { get; private set; }
}
