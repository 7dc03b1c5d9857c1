/*
 * Holds the three password fields of a password-change form and validates them through
 * IDataErrorInfo, so a WPF binding that asks for a column's error gets a message back. Each setter
 * goes through SetProperty. The indexer applies the shared CheckInput rules and then cross-checks
 * NewPassword against NewPasswordRepeat, storing its last message in Error, so Error reflects
 * whichever column was checked most recently. IsValid is a separate, coarser gate, and Reset
 * clears all three fields to empty strings.
 */
using System;
using System.Linq;
using System.ComponentModel;
using WPF.Base;
using Configurator.Shared.Functional;

namespace FMB.Core.Communication.Models;

public class PasswordModel : Model, IDataErrorInfo
{
    #region Fields

    private string _currentPassword;
    private string _newPassword;
    private string _newPasswordRepeat;

    #endregion //Fields

    #region Properties

    public string CurrentPassword
    {
        get => _currentPassword;
        set => SetProperty(ref _currentPassword, value, nameof(CurrentPassword));
    }

    public string NewPassword
    {
        get => _newPassword;
        set => SetProperty(ref _newPassword, value, nameof(NewPassword));
    }

    public string NewPasswordRepeat
    {
        get => _newPasswordRepeat;
        set => SetProperty(ref _newPasswordRepeat, value, nameof(NewPasswordRepeat));
    }

    #endregion //Properties

    #region Methods

    /// <summary>
    /// The character rule runs before the length rule, so "ab!" reports the letters-and-digits
    /// message even though it is also short. "abc12" passes the first rule and then fails with
    /// "Password too short", since 5 &lt; 6. Callers pass only non-empty strings; a null would
    /// throw inside All.
    /// </summary>
    private Result CheckInput(string columnValue)
    {
        if (!columnValue.All(char.IsLetterOrDigit))
        {
            return Result.Fail("Password can be letters and digits only");
        }         
        if (columnValue.Length < 6)
        { 
            return Result.Fail("Password too short");
        }
            
        return  Result.Ok();
    }

    #region IDataErrorInfo

    /// <summary>
    /// An empty field yields null and leaves Error untouched, so a blank form shows no errors. A
    /// non-empty field sets Error to the message it returns, or to null when it passes.
    /// </summary>
    public string this[string columnName]
    {
        get
        {
            if (string.Equals(columnName, nameof(CurrentPassword), StringComparison.Ordinal))
            {
                if (string.IsNullOrEmpty(CurrentPassword))
                    return null;
                var check = CheckInput(CurrentPassword);
                if (check.IsFailure)
                {
                    Error = check.Error;
                    return Error;
                }
                Error = null;
                return Error;
            }

            if (string.Equals(columnName, nameof(NewPassword), StringComparison.Ordinal))
            {
                if (string.IsNullOrEmpty(NewPassword))
                    return null;
                
                var check = CheckInput(NewPassword);
                if (check.IsFailure)
                {
                    Error = check.Error;
                    return Error;
                }
                // NewPassword is reported as valid only once the repeat is filled in and equal,
                // and string.Equals compares them ordinally.
                if (string.IsNullOrEmpty(NewPasswordRepeat))
                {
                    Error = "Enter repeat password";
                    return Error;
                }
                if (!NewPassword.Equals(NewPasswordRepeat))
                {
                    Error = "Passwords does not match";
                    return Error;
                }
                Error = null;
                return Error;

            }

            if (string.Equals(columnName, nameof(NewPasswordRepeat), StringComparison.Ordinal))
            {
                if (string.IsNullOrEmpty(NewPasswordRepeat))
                    return null;
                
                var check = CheckInput(NewPasswordRepeat);
                if (check.IsFailure)
                {
                    Error = check.Error;
                    return Error;
                }
                if (string.IsNullOrEmpty(NewPassword))
                {
                    Error = "Please enter new password";
                    return Error;
                }
                if (!NewPasswordRepeat.Equals(NewPassword))
                {
                    Error = "Passwords does not match";
                    return Error;
                }
                // Raising a change for NewPassword makes bound views query its error again, so a
                // mismatch message shown there clears once the repeat matches.
                OnPropertyChanged(nameof(NewPassword));
                Error = null;
                return Error;
            }

            return null; // if column is unknown error is null
        }

    }
    public string Error { get; private set; }

    #endregion

    public void Reset()
    {
        CurrentPassword = string.Empty;
        NewPassword = string.Empty;
        NewPasswordRepeat = string.Empty;
    }

    /// <summary>
    /// Checks only that all three fields are non-empty, in the order shown, and returns the first
    /// failure. Format and matching are left to the indexer.
    /// </summary>
    public Result IsValid()
    {
        if(string.IsNullOrEmpty(CurrentPassword))
            return Result.Fail("CurrentPassword is empty");
        if (string.IsNullOrEmpty(NewPassword))
            return Result.Fail("NewPassword is empty");
        if (string.IsNullOrEmpty(NewPasswordRepeat))
            return Result.Fail("NewPasswordRepeat is empty");

        return Result.Ok();
    }
    #endregion //Methods
}
