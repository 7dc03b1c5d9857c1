/*
 * Sends a device command configured by a ButtonModel when the button is pushed. The constructor
 * parses the request, ack and nack ids from hex text and turns the payload text into bytes. The
 * push handler packs these values into StatusTransferArgs and passes them to the command
 * executor's OnExecuteDynamicCommand. It then reports the outcome in an error or success dialog.
 */
using System;
using System.Globalization;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Controls;
using Configuration.Generator.Shared.XmlModels;
using FMB.Core;
using FMB.Core.Helpers.Enums;
using FMB.Core.Localization;
using FMB.Core.ValidationRules;
using WPF.Base;
using Configuration.Generator.Conventions;
using FMB.Core.Helpers;
using FMB.Core.Communication.Models;
using FMB.Core.EventMessenger;
using ResourcesLibrary;
using System.Threading;
using CommandId = FMB.Core.Helpers.Enums.AdvancedCommand.CommandId;
using ResponseId = FMB.Core.Helpers.Enums.AdvancedCommand.ResponseId;

namespace FMB.WpfCore.Controls
{
    public class ButtonControl : ControlBase, ILocalizable
    {
        #region Constructors and dependency inject
        private readonly ICommunication _commandExecutor;

        private readonly byte[] _payload;
        private readonly CommandId _requestId;
        private readonly ResponseId _responseAckId;
        private readonly ResponseId _responseNackId;
        private readonly int _timeout;
        private string _text;

        /// <summary>
        /// Each id is taken only when its text is non-empty and passes HexValidationRule; otherwise
        /// it keeps its default of 0. Parsing uses AllowHexSpecifier, so "1A" becomes 26.
        /// </summary>
        private ButtonControl(ButtonModel model)
        {
            HexValidationRule hexRule = new HexValidationRule();

            if (!string.IsNullOrEmpty(model.RequestId) && hexRule.Validate(model.RequestId, CultureInfo.CurrentCulture).IsValid)
            {
                _requestId = (CommandId)ushort.Parse(model.RequestId, NumberStyles.AllowHexSpecifier);
            }

            if (!string.IsNullOrEmpty(model.ResponseAckId) && hexRule.Validate(model.ResponseAckId, CultureInfo.CurrentCulture).IsValid)
            {
                _responseAckId = (ResponseId)ushort.Parse(model.ResponseAckId, NumberStyles.AllowHexSpecifier);
            }

            if (!string.IsNullOrEmpty(model.ResponseNackId) && hexRule.Validate(model.ResponseNackId, CultureInfo.CurrentCulture).IsValid)
            {
                _responseNackId = (ResponseId)ushort.Parse(model.ResponseNackId, NumberStyles.AllowHexSpecifier);
            }

            // A blank payload becomes an empty array. Text that passes the hex rule is converted
            // by StringToByteArray, and any other text is sent as the ASCII code of each
            // character.
            if (string.IsNullOrEmpty(model.Payload))
            {
                _payload = new byte[0];
            }
            else
            {
                if (hexRule.Validate(model.Payload, CultureInfo.CurrentCulture).IsValid)
                {
                    _payload = FMB.Core.Helpers.Converters.StringToByteArray(model.Payload);
                }
                else
                {
                    _payload = Encoding.ASCII.GetBytes(model.Payload);
                }
            }

            _timeout = model.Timeout;
            LocalizationKey = model.Label;
            Text = Translator.Translate(model.Label);

            // The executor comes from ResourceLocator rather than from a constructor argument, and
            // is kept through its ICommunication interface.
            _commandExecutor = ResourceLocator.GetInstance<CommandExecutor>();

            PushButtonAsync = new AsyncCommand(OnPushButtonAsync);
        }
        #endregion

        public IAsyncCommand PushButtonAsync { get; }

        public override ControlType ControlType => ControlType.Button;

        /// <summary>
        /// PropertyId and Params are never assigned, so both stay null.
        /// </summary>
        public string PropertyId { get; }
        public string LocalizationKey { get; }

        public object[] Params { get; }

        public string Text
        {
            get => _text;
            set => SetProperty(ref _text, value);
        }

        public static ButtonControl Create(ButtonModel uiControl)
        {
            return new ButtonControl(uiControl);
        }

        /// <summary>
        /// Runs for each push of PushButtonAsync. The same parsed ids, payload and timeout are
        /// reused on every push.
        /// </summary>
        private async Task OnPushButtonAsync(CancellationToken cancellationToken)
        {
            StatusTransferArgs args = new StatusTransferArgs
            {
                RequestId = _requestId,
                PayloadBytes = _payload,
                ResponseAckId = _responseAckId == 0 ? (ResponseId)((ushort)_requestId + 1) : _responseAckId,
                ResponseNackId = _responseNackId,
                ResponseTimeout = _timeout
            };

            Configurator.Shared.Functional.Result<string> result = await _commandExecutor.OnExecuteDynamicCommand(cancellationToken, args);

            // A failure shows the error text. On success, any non-empty result value is appended
            // in parentheses, so "OK" gives the success message followed by " (OK)".
            if (result.IsFailure)
            {
                DialogPublisher.ShowError(result.Error);
            }
            else
            {
                DialogPublisher.ShowSuccess(string.IsNullOrEmpty(result.Value)
                    ? StaticLoc.CommandSentSuccessfully
                    : StaticLoc.CommandSentSuccessfully + " (" + result.Value + ")");
            }
        }
    }
}
