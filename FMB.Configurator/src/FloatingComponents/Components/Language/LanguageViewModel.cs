using System.Globalization;
using ResourcesLibrary;
using WPF.Base;

namespace FMB.Configurator.FloatingComponents.Components.Language;

/// <summary>
/// The language panel: the languages the program has texts for. The program ships English texts.
/// </summary>
public class LanguageViewModel : ViewModel
{
    public LanguageViewModel()
    {
        Model = new LanguageModel();
        Model.Languages.Add(new LanguageInfo { Name = "en", Culture = CultureInfo.GetCultureInfo("en") });
    }

    public LanguageModel Model { get; }
}
