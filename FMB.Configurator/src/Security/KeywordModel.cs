/*
 * Validates keyword entry through IDataErrorInfo and carries the keyword screen's status flags and
 * message. WPF calls the indexer with a property name. The indexer returns that field's error text
 * or null, and as side effects it sets Error and a per-flow validity flag. There are two validated
 * flows: set (keyword plus repeat) and change (old plus new). Each field of a pair can raise a
 * change for its partner so the partner is checked again. For the set pair, ValidationIsActive
 * stops the two from re-raising each other forever. RemoveKeyword is not validated here.
 */
using System;
using System.ComponentModel;
using System.Linq;
using Configurator.Shared.Functional;
using FMB.Core;
using NLog;
using ResourcesLibrary;

namespace FMB.Configurator.Security
{
    public class KeywordModel : WPF.Base.Model, IDataErrorInfo
    {
        private bool _keywordSupported;
        private bool _showError;
        private bool _showSuccess;
        private string _message;
        private bool _isSecured;
        private bool _isAuthorized;
        private bool _isLocked;
        private int _retryLeft;
        private string _setKeywordText;
        private string _setKeywordTextRepeat;
        private bool _setKeywordValid;
        private string _changeOldKeyword;
        private string _changeNewKeyword;
        private bool _changeOldKeywordValid;
        private bool _changeNewKeywordValid;
        private string _removeKeyword;
        private bool _validationIsActive;

        public bool KeywordSupported
        {
            get => _keywordSupported;
            set => SetProperty(ref _keywordSupported, value);
        }

        public bool ShowError
        {
            get => _showError;
            set => SetProperty(ref _showError, value);
        }

        public bool ShowSuccess
        {
            get => _showSuccess;
            set => SetProperty(ref _showSuccess, value);
        }

        public string Message
        {
            get => _message;
            set => SetProperty(ref _message, value);
        }

        public bool IsSecured
        {
            get => _isSecured;
            set => SetProperty(ref _isSecured, value);
        }

        public bool IsAuthorized
        {
            get => _isAuthorized;
            set => SetProperty(ref _isAuthorized, value);
        }

        public bool IsLocked
        {
            get => _isLocked;
            set => SetProperty(ref _isLocked, value);
        }

        public int RetryLeft
        {
            get => _retryLeft;
            set => SetProperty(ref _retryLeft, value);
        }

        public string SetKeywordText
        {
            get => _setKeywordText;
            set => SetProperty(ref _setKeywordText, value);
        }
        public string SetKeywordTextRepeat
        {
            get => _setKeywordTextRepeat;
            set => SetProperty(ref _setKeywordTextRepeat, value);
        }

        /// <summary>
        /// Set only by the indexer. It is true only after the last set-keyword check found both
        /// fields non-empty, accepted by CheckInput and equal.
        /// </summary>
        public bool SetKeywordValid
        {
            get => _setKeywordValid;
            set => SetProperty(ref _setKeywordValid, value);
        }

        public string ChangeOldKeyword
        {
            get => _changeOldKeyword;
            set => SetProperty(ref _changeOldKeyword, value);
        }

        public string ChangeNewKeyword
        {
            get => _changeNewKeyword;
            set => SetProperty(ref _changeNewKeyword, value);
        }

        /// <summary>
        /// Written by the ChangeOldKeyword check. True requires the old keyword to pass CheckInput
        /// and the new field to be non-empty. An invalid new field is rechecked when this becomes
        /// true.
        /// </summary>
        public bool ChangeOldKeywordValid
        {
            get => _changeOldKeywordValid;
            set => SetProperty(ref _changeOldKeywordValid, value);
        }

        /// <summary>
        /// Written by the ChangeNewKeyword check. True requires the new keyword to pass CheckInput
        /// and the old field to be non-empty.
        /// </summary>
        public bool ChangeNewKeywordValid
        {
            get => _changeNewKeywordValid;
            set => SetProperty(ref _changeNewKeywordValid, value);
        }

        /// <summary>
        /// The indexer has no branch for this property, so it always gets null (no error) from it.
        /// </summary>
        public string RemoveKeyword
        {
            get => _removeKeyword;
            set => SetProperty(ref _removeKeyword, value);
        }

        /// <summary>
        /// Handshake flag for the set pair. The first field that finds both values equal sets it
        /// and raises the partner. The partner's check then sees it set, clears it and stops.
        /// Without it, the two fields would raise each other endlessly.
        /// </summary>
        public bool ValidationIsActive
        {
            get => _validationIsActive;
            set => SetProperty(ref _validationIsActive, value);
        }

        /// <summary>
        /// Returns null for any name it does not handle. The empty and partial cases return null
        /// without showing text, so a field is only marked once it holds something.
        /// </summary>
        public string this[string columnName]
        {
            get
            {
                if (string.Equals(columnName, nameof(SetKeywordText), StringComparison.Ordinal))
                {
                    if (!string.IsNullOrEmpty(SetKeywordText))
                    {
                        // Character and length rules come first. For example, "ab-1" fails here
                        // before any comparison with the repeat field.
                        var res = CheckInput(SetKeywordText);
                        if (res.IsFailure)
                        {
                            Error = res.Error;
                            SetKeywordValid = false;
                            return Error;
                        }

                        // On a mismatch the first field stays unmarked and only asks the repeat
                        // field to re-check. The repeat check reports the mismatch and sets
                        // SetKeywordValid false.
                        if (!string.Equals(SetKeywordText, SetKeywordTextRepeat))
                        {
                            OnPropertyChanged(nameof(SetKeywordTextRepeat));
                            return null;
                        }

                        if (!string.IsNullOrEmpty(SetKeywordText) &&
                            string.Equals(SetKeywordText, SetKeywordTextRepeat, StringComparison.Ordinal))
                        {
                            SetKeywordValid = true;
                            Error = null;
                            // Trace: typing the matching repeat "abcd" after "abcd" runs the
                            // repeat check first. It finds the flag false, sets it and raises
                            // SetKeywordText. That check finds it true, resets it and returns, so
                            // each side runs once.
                            if (ValidationIsActive)
                            {
                                ValidationIsActive = false;
                                return null;
                            }

                            ValidationIsActive = true;
                            OnPropertyChanged(nameof(SetKeywordTextRepeat));
                            return null;
                        }
                    }
                    // Empty or null input leaves the keyword invalid but shows no message.
                    SetKeywordValid = false;
                    return null;
                }
                
                if (string.Equals(columnName, nameof(SetKeywordTextRepeat), StringComparison.Ordinal))
                {
                    if (!string.IsNullOrEmpty(SetKeywordTextRepeat))
                    {
                        var res = CheckInput(SetKeywordTextRepeat);
                        if (res.IsFailure)
                        {
                            Error = res.Error;
                            SetKeywordValid = false;
                            return Error;
                        }

                        // The mismatch is shown on the repeat field. For example, text "abcd" with
                        // repeat "abce" returns EnteredKeywordsDoNotMatch and clears
                        // SetKeywordValid.
                        if (!string.Equals(SetKeywordText, SetKeywordTextRepeat))
                        {
                            Error = StaticLoc.EnteredKeywordsDoNotMatch;
                            SetKeywordValid = false;
                            return Error;
                        }

                        if (!string.IsNullOrEmpty(SetKeywordTextRepeat) &&
                            string.Equals(SetKeywordText, SetKeywordTextRepeat,
                                StringComparison.Ordinal))
                        {
                            SetKeywordValid = true;
                            Error = null;
                            if (ValidationIsActive)
                            {
                                ValidationIsActive = false;
                                return null;
                            }

                            ValidationIsActive = true;
                            OnPropertyChanged(nameof(SetKeywordText));
                            return null;
                        }
                    }
                    SetKeywordValid = false;
                    return null;
                }

                if (string.Equals(columnName, nameof(ChangeOldKeyword), StringComparison.Ordinal))
                {
                    if (!string.IsNullOrEmpty(ChangeOldKeyword))
                    {
                        var res = CheckInput(ChangeOldKeyword);
                        if (res.IsFailure)
                        {
                            Error = res.Error;
                            ChangeOldKeywordValid = false;
                            return Error;
                        }

                        // The old field is only valid once the new one is filled. Typing the old
                        // keyword first shows NewKeywordIsMissing until a new keyword is entered.
                        if (string.IsNullOrEmpty(ChangeNewKeyword))
                        {
                            ChangeOldKeywordValid = false;
                            Error = StaticLoc.NewKeywordIsMissing;
                            return Error;
                        }

                        ChangeOldKeywordValid = true;
                        // Revalidates the new field so its "old keyword missing" error clears.
                        if (!ChangeNewKeywordValid)
                        {
                            OnPropertyChanged(nameof(ChangeNewKeyword));
                        }
                        Error = null;
                        return Error;
                    }
                    // An empty old keyword is simply invalid. No error text is returned.
                    ChangeOldKeywordValid = false;
                    return null;
                }
                if (string.Equals(columnName, nameof(ChangeNewKeyword), StringComparison.Ordinal))
                {
                    if (!string.IsNullOrEmpty(ChangeNewKeyword))
                    {
                        var res = CheckInput(ChangeNewKeyword);
                        if (res.IsFailure)
                        {
                            Error = res.Error;
                            ChangeNewKeywordValid = false;
                            return Error;
                        }

                        // Mirror of the old-field rule. A new keyword without an old one is
                        // refused with OldKeywordIsMissing.
                        if (string.IsNullOrEmpty(ChangeOldKeyword))
                        {
                            ChangeNewKeywordValid = false;
                            Error = StaticLoc.OldKeywordIsMissing;
                            return Error;
                        }
                        // Revalidates the old field so its "new keyword missing" error clears.
                        // This cannot loop, because the old field raises the new one only while
                        // the new one is not yet valid.
                        ChangeNewKeywordValid = true;
                        OnPropertyChanged(nameof(ChangeOldKeyword));
                        Error = null;
                        return Error;
                    }
                    // An empty new keyword is invalid without a message.
                    ChangeNewKeywordValid = false;
                    return null;
                }

                return null;
            }
        }

        /// <summary>
        /// All four fields share this single value. It holds the text from whichever indexer call
        /// ran last, not a summary of the whole form.
        /// </summary>
        public string Error { get; private set; }

        /// <summary>
        /// Callers pass only non-empty values. Example: "ab1" fails as too short, "ab_12" fails the
        /// character rule, and "Ab12" passes.
        /// </summary>
        private Result CheckInput(string columnValue)
        {
            // char.IsLetterOrDigit accepts Unicode letters and digits from any script, not only
            // ASCII. Because this check runs before the length check, "a-" is reported as a
            // character error.
            if (!columnValue.All(char.IsLetterOrDigit))
            {
                return Result.Fail(StaticLoc.KeywordCanBeLettersAndDigitsOnly);
            }

            // The minimum length is 4 characters. There is no upper limit here.
            if (columnValue.Length < 4)
            {
                return Result.Fail(StaticLoc.KeywordTooShort);
            }

            return Result.Ok();
        }

        /// <summary>
        /// Clears only the result banner flags and the message. Entered keywords, validity flags
        /// and device state flags keep their values.
        /// </summary>
        public void Reset()
        {
            ShowError = false;
            ShowSuccess = false;
            Message = null;
        }
    }
}
