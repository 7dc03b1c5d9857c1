// Stand-in for an FMB GPS tracker: TST100 locks it drives, its SIM (ICCID) binding, the login
// list of driver ids and its spec id reset.
using System.Text;
using FMB.Core.Helpers.Enums;
using FMB.Core.Helpers.Enums.AdvancedCommand;

namespace FmbDevice;

public partial class FmbTracker
{
    private const byte LockDone = 0x10, LockNotDiscovered = 0x01, LockNoResponse = 0x02, LockWrongPassword = 0x03;

    /// <summary>
    /// A TST100 lock in range: its MAC address, password, whether it is locked and its battery
    /// level in percent.
    /// </summary>
    public sealed class Tst100Lock(string mac, string password)
    {
        internal string Mac { get; } = mac;

        public string Password { get; internal set; } = password;

        internal bool Locked { get; set; } = true;

        internal byte Battery { get; } = 90;
    }

    public List<Tst100Lock> LocksInRange { get; } = [];

    /// <summary>
    /// Locks the tracker has connected, by lock slot (0 to 4).
    /// </summary>
    private Dictionary<int, Tst100Lock> ConnectedLocks { get; } = new();

    /// <summary>
    /// The SIM binding: not yet bound, bound to its SIM, or locked (after a SIM change) until the
    /// activation code unlocks it.
    /// </summary>
    public IccidBindStatus IccidBindStatus { get; set; } = IccidBindStatus.NotBind;

    public string ActivationCode { get; } = "482913";

    /// <summary>
    /// Driver (iButton) ids the tracker accepts.
    /// </summary>
    public List<ulong> LoginIds { get; } = [];

    /// <summary>
    /// [slot, type, MAC text] connects, [slot] reads the status or unlocks, [slot, current and new
    /// password] changes the password. The reply is [slot, code], 0x10 for done.
    /// </summary>
    private Reply LockCommand(CommandId id, byte[] payload)
    {
        var slot = payload[0];
        var text = Encoding.ASCII.GetString(payload, id == CommandId.ConnectToLock ? 2 : 1, payload.Length - (id == CommandId.ConnectToLock ? 2 : 1));
        ConnectedLocks.TryGetValue(slot, out var tstLock);
        var code = id switch
        {
            CommandId.ConnectToLock => ConnectLock(slot, text),
            _ when tstLock is null => LockNoResponse,
            CommandId.UnlockLock => Unlock(tstLock),
            CommandId.LockPasswordChange => ChangeLockPassword(tstLock, text),
            _ => LockDone
        };
        return Answer(id, slot, code);
    }

    private byte ConnectLock(int slot, string mac)
    {
        var tstLock = LocksInRange.Find(x => string.Equals(x.Mac, mac, StringComparison.OrdinalIgnoreCase));
        if (tstLock is null)
        {
            return LockNotDiscovered;
        }

        ConnectedLocks[slot] = tstLock;
        return LockDone;
    }

    private static byte Unlock(Tst100Lock tstLock)
    {
        tstLock.Locked = false;
        return LockDone;
    }

    /// <summary>
    /// The passwords come joined; the current one is as long as the lock's password.
    /// </summary>
    private static byte ChangeLockPassword(Tst100Lock tstLock, string passwords)
    {
        if (!passwords.StartsWith(tstLock.Password, StringComparison.Ordinal) || passwords.Length == tstLock.Password.Length)
        {
            return LockWrongPassword;
        }

        tstLock.Password = passwords[tstLock.Password.Length..];
        return LockDone;
    }

    /// <summary>
    /// Binding takes the activation code on an unbound tracker.
    /// </summary>
    private byte BindIccid(string code)
    {
        var bound = IccidBindStatus == IccidBindStatus.NotBind && code == ActivationCode;
        IccidBindStatus = bound ? IccidBindStatus.Bind : IccidBindStatus;
        return (byte)(bound ? IccidBindReturnCode.Success : IccidBindReturnCode.Failed);
    }

    private byte UnlockIccid(string code)
    {
        var unlocked = IccidBindStatus is IccidBindStatus.Locked or IccidBindStatus.ForcedLocked && code == ActivationCode;
        IccidBindStatus = unlocked ? IccidBindStatus.Bind : IccidBindStatus;
        return (byte)(unlocked ? IccidUnlockReturnCode.Success : IccidUnlockReturnCode.Failed);
    }

    /// <summary>
    /// Back to the factory spec id.
    /// </summary>
    private Reply ResetSpecId()
    {
        SpecId = 1;
        return Answer(CommandId.ResetSpecId);
    }
}
