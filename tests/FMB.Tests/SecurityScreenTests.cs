using FMB.Configurator.Security;
using Xunit;

namespace FMB.Tests;

/// <summary>
/// The Security screen's keyword and SIM PIN entries, from its view model over the tracker
/// stand-in.
/// </summary>
public class SecurityScreenTests : DeviceJobTests
{
    [Fact]
    public async Task AWrongKeywordShowsThatItWasRefusedWithTheTriesLeft()
    {
        await ConnectAsync();
        await Executor.SetKeyword("secret1", "secret1", None);
        var screen = new SecurityViewModel(Executor, CurrentDevice);
        screen.KeywordModel.RemoveKeyword = "guess";

        await screen.RemoveKeywordAsyncCommand.ExecuteAsync(null);

        Assert.True(screen.KeywordModel.ShowError && screen.KeywordModel.IsSecured);
        Assert.Equal("The device did not accept the keyword. Tries left: 2.", screen.KeywordModel.Message);
    }

    [Fact]
    public void AnEntryTheModelsRefuseCannotBeSent()
    {
        var screen = new SecurityViewModel(Executor, CurrentDevice);
        var keyword = screen.KeywordModel;
        keyword.SetKeywordText = keyword.SetKeywordTextRepeat = "ab1";
        // WPF asks the model about an entry as it is typed.
        _ = keyword[nameof(KeywordModel.SetKeywordTextRepeat)];
        var tooShort = screen.SetKeywordAsyncCommand.CanExecute(null);
        keyword.SetKeywordText = keyword.SetKeywordTextRepeat = "abc1";
        _ = keyword[nameof(KeywordModel.SetKeywordTextRepeat)];
        screen.SimPinModel.EnterPin = "1234";

        Assert.False(tooShort);
        Assert.True(screen.SetKeywordAsyncCommand.CanExecute(null));
        Assert.False(screen.EnterPinAsyncCommand.CanExecute(null));
    }

    [Fact]
    public void ANewKeywordTypedBeforeTheOldOneCanBeSentOnceBothAreFilled()
    {
        var screen = new SecurityViewModel(Executor, CurrentDevice);
        var keyword = screen.KeywordModel;
        // WPF asks the model about an entry again whenever the model reports it changed.
        keyword.PropertyChanged += (_, e) =>
        {
            if (e.PropertyName is nameof(KeywordModel.ChangeOldKeyword) or nameof(KeywordModel.ChangeNewKeyword))
            {
                _ = keyword[e.PropertyName];
            }
        };

        keyword.ChangeNewKeyword = "abc2";
        keyword.ChangeOldKeyword = "abc1";

        Assert.True(screen.ChangeKeywordAsyncCommand.CanExecute(null));
    }
}
