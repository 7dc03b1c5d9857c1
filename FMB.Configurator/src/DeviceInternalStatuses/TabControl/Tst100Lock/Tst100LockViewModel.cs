using System.Collections.ObjectModel;
using Configuration.Generator.Shared.XmlModels;
using Configurator.Shared.Functional;
using FMB.Configurator.DeviceInternalStatuses.ResponseMappers.Results;
using FMB.Core;
using FMB.Core.Communication.Models;
using FMB.Core.EventMessenger;
using FMB.Core.Factory;
using FMB.Core.Factory.DynamicProperties;
using FMB.Core.Helpers.Enums.AdvancedCommand;
using ResourcesLibrary;
using WPF.Base;

namespace FMB.Configurator.DeviceInternalStatuses.TabControl.Tst100Lock
{
    /// <summary>
    /// The TST100 lock tab: one slot per lock the device can pair with. Each slot's enable flag,
    /// lock type and MAC address are configuration parameters; connect, status update, unlock and
    /// password change are lock commands, and the lock and battery states come from the statuses.
    /// </summary>
    public class Tst100LockViewModel : ViewModel
    {
        /// <summary>
        /// Configuration parameter ids of slot n are FirstParameterId + 10 n (enable, u8 0/1),
        /// + 1 (lock type, u8) and + 2 (MAC address, text). A parameter missing from the loaded
        /// configuration is kept by this screen only.
        /// </summary>
        private const int FirstParameterId = 14000;
        private const int LockCount = 5;
        private const int MacAddressLength = 17;

        private static readonly IEnumerable<SelectableDynamicPropertyBase<int>> LockTypes =
        [
            new SelectableDynamicPropertyBase<int>("TstLockType", "TST100") { Value = 0 },
        ];

        private readonly CommandExecutor _commandExecutor;

        public Tst100LockViewModel(CommandExecutor commandExecutor)
        {
            _commandExecutor = commandExecutor;
            ConnectCommand = new AsyncCommand<TstLock>((tstLock, token) =>
                Execute(tstLock, CommandId.ConnectToLock, TstCurrentAction.Connecting, () => tstLock.Connected = true, token));
            UpdateStatusCommand = new AsyncCommand<TstLock>((tstLock, token) =>
                Execute(tstLock, CommandId.UpdateLockStatus, TstCurrentAction.Updating, () => { }, token));
            UnlockCommand = new AsyncCommand<TstLock>((tstLock, token) =>
                Execute(tstLock, CommandId.UnlockLock, TstCurrentAction.Unlocking, () => tstLock.Unlocked = true, token));
            ChangePasswordCommand = new AsyncCommand<TstLock>(OnChangePassword);
            TogglePasswordChangeCommand = new RelayCommand<TstLock>(tstLock => tstLock.PasswordChangeIsActive = !tstLock.PasswordChangeIsActive);
        }

        public ObservableCollection<TstLock> Locks { get; } = new();

        public AsyncCommand<TstLock> ConnectCommand { get; }

        public AsyncCommand<TstLock> UpdateStatusCommand { get; }

        public AsyncCommand<TstLock> UnlockCommand { get; }

        public AsyncCommand<TstLock> ChangePasswordCommand { get; }

        public RelayCommand<TstLock> TogglePasswordChangeCommand { get; }

        /// <summary>
        /// Builds the lock slots again from the current configuration.
        /// </summary>
        public void LoadLocks()
        {
            Locks.Clear();
            for (var number = 0; number < LockCount; number++)
            {
                var enableId = FirstParameterId + (10 * number);
                Locks.Add(new TstLock(number,
                    Parameter(enableId + 1, "byte"),
                    LockTypes,
                    Parameter(enableId + 2, "string"),
                    Parameter(enableId, "byte")));
            }
        }

        /// <summary>
        /// Shows the lock and battery states read with the statuses; a lock status value outside
        /// TstStatus reads as Unknown.
        /// </summary>
        public void UpdateLockStatuses(IEnumerable<LockInternalStatuses> lockStatuses)
        {
            foreach (var lockStatus in lockStatuses)
            {
                var tstLock = Locks.FirstOrDefault(x => x.Number == lockStatus.LockNumber);
                if (tstLock is null)
                {
                    continue;
                }

                tstLock.LockStatus = Enum.IsDefined(typeof(TstStatus), lockStatus.LockStatusValue)
                    ? (TstStatus)lockStatus.LockStatusValue
                    : TstStatus.Unknown;
                tstLock.Unlocked = tstLock.LockStatus == TstStatus.Unlocked;
                tstLock.BatteryStatus = lockStatus.BatteryLevelStatusValue;
            }
        }

        private static DynamicPropertyBase Parameter(int parameterId, string parameterType)
        {
            var property = PropertyVault.Default.GetProperty(parameterId);
            if (property.IsSuccess)
            {
                return property.Value;
            }

            var uiControl = new UiControl { ParameterId = parameterId, ParameterType = parameterType, Default = parameterType == "byte" ? "0" : string.Empty, TextMaxLength = MacAddressLength };
            return parameterType == "byte"
                ? PropertyObjectCreator.CreateByteDynamicProperty(uiControl, string.Empty)
                : PropertyObjectCreator.CreateStringDynamicProperty(uiControl, string.Empty);
        }

        private async Task OnChangePassword(TstLock tstLock, CancellationToken cancellationToken)
        {
            var valid = tstLock.PasswordModel.IsValid();
            if (valid.IsFailure)
            {
                DialogPublisher.ShowError(valid.Error);
                return;
            }

            // The indexer checks characters, length and that the new password was repeated.
            var error = tstLock.PasswordModel[nameof(PasswordModel.CurrentPassword)] ?? tstLock.PasswordModel[nameof(PasswordModel.NewPassword)];
            if (!string.IsNullOrEmpty(error))
            {
                DialogPublisher.ShowError(error);
                return;
            }

            await Execute(tstLock, CommandId.LockPasswordChange, TstCurrentAction.ChangingPassword, () =>
            {
                tstLock.PasswordModel.Reset();
                tstLock.PasswordChangeIsActive = false;
            }, cancellationToken);
        }

        private async Task Execute(TstLock tstLock, CommandId commandId, TstCurrentAction action, Action onSuccess, CancellationToken cancellationToken)
        {
            tstLock.TstCurrentAction = action;
            Result result;
            try
            {
                result = await _commandExecutor.ExecuteLockCommand(tstLock, commandId, cancellationToken);
            }
            finally
            {
                tstLock.TstCurrentAction = TstCurrentAction.None;
            }

            if (result.IsSuccess)
            {
                onSuccess();
            }

            DialogPublisher.ShowResult(result, StaticLoc.CommandSentSuccessfully);
        }
    }
}
