/*
 * Represents a block of consecutive list parameters, numbered StartId to EndId, shown under one
 * translated caption. Create reads the UiControl's list configuration and copies its limits, mask,
 * default and image onto a new control. It then generates one dynamic property per list item, with
 * IDs counting up from StartId. Last, it registers the Values collection with the messenger under
 * StartId.
 */
using Configuration.Generator.Conventions;
using Configuration.Generator.Shared.XmlModels;
using Configurator.Shared.Functional;
using ResourcesLibrary;
using FMB.Core;
using FMB.Core.Converters;
using FMB.Core.EventMessenger;
using FMB.Core.Factory;
using FMB.Core.Factory.DynamicProperties;
using FMB.Core.Helpers.Types;
using FMB.Core.Localization;
using FMB.Core.Resources;
using System.Collections.ObjectModel;
using System.Globalization;

namespace FMB.WpfCore.Controls
{
    public class ListControl : ListControlBase<DynamicPropertyBase>, ILocalizable
    {
        private string _default;
        private int _endId;
        private string _image;
        private string _mask;
        private int _maxLength;
        private int _minLength;
        private int _startId;
        private string _text;

        /// <summary>
        /// MaxLength is 160 when no limit is passed.
        /// </summary>
        public ListControl(int startId, int maxLength = 160)
        {
            StartId = startId;
            MaxLength = maxLength;
        }

        public int StartId
        {
            get => _startId;
            set => SetProperty(ref _startId, value);
        }

        public int EndId
        {
            get => _endId;
            set => SetProperty(ref _endId, value);
        }

        public int MaxLength
        {
            get => _maxLength;
            set => SetProperty(ref _maxLength, value);
        }

        public int MinLength
        {
            get => _minLength;
            set => SetProperty(ref _minLength, value);
        }

        public string Mask
        {
            get => _mask;
            set => SetProperty(ref _mask, value);
        }

        public string Default
        {
            get => _default;
            set => SetProperty(ref _default, value);
        }

        public string Image
        {
            get => _image;
            set => SetProperty(ref _image, value);
        }

        public override ControlType ControlType => ControlType.List;

        public string Text
        {
            get => _text;
            set => SetProperty(ref _text, value);
        }

        public string PropertyId => StartId.ToString(CultureInfo.InvariantCulture);

        public string LocalizationKey { get; private set; }

        /// <summary>
        /// A new array is built on every read from the current Values count: with StartId 500 and
        /// ten values it holds 500, 509 and MaxLength.
        /// </summary>
        public object[] Params => new object[]
        {
            StartId,
            StartId + Values.Count - 1,
            MaxLength
        };

        public static ListControl Create(UiControl uiControl)
        {
            ListControl control = uiControl.ListConfiguration
                .ToResult()
                .OnSuccess<ListConfiguration, ListControl>(list =>
                {
                    // LocalizationKey comes from the UiControl's List, while Text is translated
                    // from its Label, so the two need not match. A non-empty mask takes priority
                    // over Validate and gets the prefix "mask". EndId is the last ID: StartId 500
                    // with 10 items gives 509. Image gets the "/Brand;component/" prefix only when
                    // ResourceValidator finds the resource; otherwise it is null.
                    ListControl listControl = new(list.StartId, list.TextMaxLength)
                    {
                        LocalizationKey = uiControl.List,
                        Text = Translator.Translate(uiControl.Label, ""),
                        ValidationRule = string.IsNullOrEmpty(list.Mask) ? list.Validate : "mask" + list.Mask,
                        Disabled = uiControl.Disabled,
                        ReadOnly = list.IsReadOnly,
                        EndId = list.StartId + list.NumberOfItems - 1,
                        Default = list.Default,
                        MinLength = list.TextMinLength,
                        Mask = list.Mask,
                        MaxLength = list.TextMaxLength,
                        Image = ResourceValidator.ResourceExists(list.Image) ? "/Brand;component/" + list.Image : null
                    };

                    for (var a = 0; a < list.NumberOfItems; a++)
                    {
                        // Falls back to an empty string when the conversion gives null, so every
                        // item starts with the same default.
                        string defVal = TypeConverter.Convert(list.ListType, list.Default)?.ToString() ?? string.Empty;

                        // Item a gets parameter ID StartId + a, so the IDs run from StartId to
                        // EndId.
                        var baseProperty =
                            (DynamicPropertyBase)PropertyVault.Default.GenerateProperty(
                                a + list.StartId, uiControl, defVal, "");

                        // Adding to Values makes ListControlBase subscribe to the item's
                        // PropertyChanged.
                        listControl.Values.Add(baseProperty);
                    }

                    return listControl;
                })
                .Value;

            // The finished control is registered, so Values already holds every generated item,
            // keyed by StartId.
            Messenger.Instance.Register<ListControl, ObservableCollection<DynamicPropertyBase>>(control, x => x.Values, control.StartId, new ComboBoxItemsSourceConverter());
            return control;
        }
    }
}
