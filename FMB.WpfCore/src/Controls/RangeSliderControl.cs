/*
 * Builds a slider view model with one to five thumbs, each bound by its parameter ID to a shared
 * property in PropertyVault.Default. The constructor first reads the limits, the thumb IDs and
 * which thumbs are disabled from the model. Then, for each enabled thumb in order, it registers a
 * vault dependency and appends a caption row to RangeProperties, and it finishes with a closing
 * row. Thumb values move both ways: a setter pushes its value into the vault and into its caption
 * row, while a vault change reaches the backing field through the dependency callback. Last, the
 * thumb values are checked for ascending order by absolute value.
 */
using System;
using System.Collections.ObjectModel;
using Configuration.Generator.Conventions;
using Configuration.Generator.Shared.XmlModels;
using Configuration.Generator.Shared.XmlModels.RangeSlider;
using FMB.Core.Factory;
using FMB.WpfCore.Controls.RangeSlider;
using ResourcesLibrary;

namespace FMB.WpfCore.Controls;

public class RangeSliderControl : ControlBase
{
    /// <summary>
    /// Kept after construction because the caption rows read their localization IDs from it.
    /// </summary>
    private readonly RangeSliderModel _rangeSlider;

    /// <summary>
    /// Backing fields start at 0 and are written either by the public setters or directly by
    /// ChangeThumbValueByThumbNumber.
    /// </summary>
    private int _fifthThumbValue;
    private int _firstThumbValue;
    private int _fourthThumbValue;
    /// <summary>
    /// Holds one caption row per enabled thumb and then one closing row, so row i belongs to thumb
    /// i.
    /// </summary>
    private ObservableCollection<RangeSliderProperties> _rangeProperties;
    private int _secondThumbValue;
    private int _thirdThumbValue;

    public RangeSliderControl(RangeSliderModel rangeSlider)
    {
        _rangeSlider = rangeSlider;
        // Must run first: it sets the thumb IDs and disabled flags that the calls below depend on,
        // and it throws before anything is registered if the limits or the thumb count are
        // invalid.
        SetSliderInitialProperties(rangeSlider);

        // Created before any thumb is registered because UpdateSliderThumbDependency appends its
        // caption row to this list.
        RangeProperties = new ObservableCollection<RangeSliderProperties>();
        // Thumbs are registered strictly in order 0 to 4, so each caption row lands at the index
        // equal to its thumb number, which the setters and callbacks rely on. The first thumb is
        // never disabled, since at least one thumb is required.
        UpdateSliderThumbDependency(0, FirstThumbId, nameof(FirstThumbValue), "<1");

        // Disabled flags run contiguously to the end. With three thumbs, Fourth and Fifth are
        // disabled and the rows become "<1", "1-2" and "2-3", followed by the closing row ">3".
        if (!SecondDisabled)
        {
            UpdateSliderThumbDependency(1, SecondThumbId, nameof(SecondThumbValue), "1-2");
        }

        if (!ThirdDisabled)
        {
            UpdateSliderThumbDependency(2, ThirdThumbId, nameof(ThirdThumbValue), "2-3");
        }

        if (!FourthDisabled)
        {
            UpdateSliderThumbDependency(3, FourthThumbId, nameof(FourthThumbValue), "3-4");
        }

        if (!FifthDisabled)
        {
            UpdateSliderThumbDependency(4, FifthThumbId, nameof(FifthThumbValue), "4-5");
        }

        // Appended after the thumb rows so their indices stay equal to the thumb numbers.
        AddLastLocalizationRow();
        // At this point the values are whatever the backing fields hold, which is 0 unless a
        // dependency callback has already written them.
        CheckThumbsValueValidity();
    }

    public int FirstThumbValue
    {
        get => _firstThumbValue;
        set
        {
            // Updates the field and notifies the view, then pushes the value to the shared vault
            // property and mirrors it as text into caption row 0, which exists for every slider.
            SetProperty(ref _firstThumbValue, value);
            PropertyVault.Default.UpdateProperty(FirstThumbId, value);
            RangeProperties[0].Value = value.ToString();
        }
    }

    public int SecondThumbValue
    {
        get => _secondThumbValue;
        set
        {
            SetProperty(ref _secondThumbValue, value);
            PropertyVault.Default.UpdateProperty(SecondThumbId, value);

            // Guarded because a disabled thumb has no caption row of its own. With one thumb, row
            // 1 is the closing ">1" row, so without this check the setter would overwrite that
            // row's value.
            if (!SecondDisabled)
            {
                RangeProperties[1].Value = value.ToString();
            }
        }
    }

    public int ThirdThumbValue
    {
        get => _thirdThumbValue;
        set
        {
            SetProperty(ref _thirdThumbValue, value);
            PropertyVault.Default.UpdateProperty(ThirdThumbId, value);

            // Same guard as for the second thumb; with two thumbs, row 2 is the closing row.
            if (!ThirdDisabled)
            {
                RangeProperties[2].Value = value.ToString();
            }
        }
    }

    public int FourthThumbValue
    {
        get => _fourthThumbValue;
        set
        {
            SetProperty(ref _fourthThumbValue, value);
            PropertyVault.Default.UpdateProperty(FourthThumbId, value);

            if (!FourthDisabled)
            {
                RangeProperties[3].Value = value.ToString();
            }
        }
    }

    public int FifthThumbValue
    {
        get => _fifthThumbValue;
        set
        {
            SetProperty(ref _fifthThumbValue, value);
            PropertyVault.Default.UpdateProperty(FifthThumbId, value);

            if (!FifthDisabled)
            {
                RangeProperties[4].Value = value.ToString();
            }
        }
    }

    /// <summary>
    /// Copied from the model in SetSliderInitialProperties; after construction MinValue is always
    /// below MaxValue.
    /// </summary>
    public int MaxValue { get; set; }
    public int MinValue { get; set; }
    /// <summary>
    /// Parameter IDs used as keys into PropertyVault.Default; the IDs of disabled thumbs stay 0.
    /// </summary>
    public int FirstThumbId { get; set; }
    public int SecondThumbId { get; set; }
    public int ThirdThumbId { get; set; }
    public int FourthThumbId { get; set; }
    public int FifthThumbId { get; set; }

    /// <summary>
    /// Set to true for every thumb beyond the model's thumb count, so once one thumb is disabled
    /// all later ones are too.
    /// </summary>
    public bool SecondDisabled { get; set; }

    public bool ThirdDisabled { get; set; }

    public bool FourthDisabled { get; set; }

    public bool FifthDisabled { get; set; }

    /// <summary>
    /// Copied from the model; Units holds the localized units text, or the raw units ID when no
    /// resource string exists.
    /// </summary>
    public bool Invert { get; set; }

    public string Units { get; set; }

    public override ControlType ControlType => ControlType.RangeSlider;

    public ObservableCollection<RangeSliderProperties> RangeProperties
    {
        get => _rangeProperties;
        set => SetProperty(ref _rangeProperties, value);
    }

    /// <summary>
    /// Takes the slider model from the UI control's Slider member.
    /// </summary>
    public static RangeSliderControl Create(UiControl uiControl)
    {
        return new RangeSliderControl(uiControl.Slider);
    }

    public static RangeSliderControl Create(RangeSliderModel rangeSlider)
    {
        return new RangeSliderControl(rangeSlider);
    }

    /// <summary>
    /// Compares neighbouring thumbs by absolute value, from first to fifth, and throws at the first
    /// pair that is out of order, naming the lower thumb's ID. For example, values -3 and 2 fail
    /// because 3 is greater than 2, while -1 and -2 pass. Equal values are allowed.
    /// </summary>
    private void CheckThumbsValueValidity()
    {
        if (Math.Abs(FirstThumbValue) > Math.Abs(SecondThumbValue))
        {
            throw new ArgumentOutOfRangeException(FirstThumbId.ToString(), "First Thumb value shouldn't be greater than second");
        }

        if (Math.Abs(SecondThumbValue) > Math.Abs(ThirdThumbValue))
        {
            throw new ArgumentOutOfRangeException(SecondThumbId.ToString(), "Second Thumb value shouldn't be greater than third");
        }

        if (Math.Abs(ThirdThumbValue) > Math.Abs(FourthThumbValue))
        {
            throw new ArgumentOutOfRangeException(ThirdThumbId.ToString(), "Third Thumb value shouldn't be greater than fourth");
        }

        if (Math.Abs(FourthThumbValue) > Math.Abs(FifthThumbValue))
        {
            throw new ArgumentOutOfRangeException(FourthThumbId.ToString(), "Fourth Thumb value shouldn't be greater than fifth");
        }
    }

    /// <summary>
    /// Appends a caption row whose description is the translation of the given key; the row's Value
    /// stays unset until a thumb value is written to it.
    /// </summary>
    private void AddCaption(string caption, string uid)
    {
        RangeProperties.Add(new RangeSliderProperties
        {
            Caption = caption,
            Description = Translator.TranslateDescription(uid)
        });
    }

    /// <summary>
    /// Takes the closing caption from the first disabled thumb, so the caption names the count of
    /// enabled thumbs. With four thumbs only FifthDisabled is true and the row reads "&gt;4". Every
    /// branch uses the same closing localization key.
    /// </summary>
    private void AddLastLocalizationRow()
    {
        if (SecondDisabled)
        {
            AddCaption(">1", "RangeSlider." + _rangeSlider.LostLocalizationId);
        }
        else if (ThirdDisabled)
        {
            AddCaption(">2", "RangeSlider." + _rangeSlider.LostLocalizationId);
        }
        else if (FourthDisabled)
        {
            AddCaption(">3", "RangeSlider." + _rangeSlider.LostLocalizationId);
        }
        else if (FifthDisabled)
        {
            AddCaption(">4", "RangeSlider." + _rangeSlider.LostLocalizationId);
        }
        else
        {
            AddCaption(">5", "RangeSlider." + _rangeSlider.LostLocalizationId);
        }
    }

    /// <summary>
    /// Throws if the thumb's ID is not registered in the vault, so each enabled thumb's property
    /// must already exist before the slider is built.
    /// </summary>
    private void UpdateSliderThumbDependency(int thumbNumber, int thumbId, string propertyChangedLabel, string caption)
    {
        var isFirstThumbProperty = PropertyVault.Default.GetProperty(thumbId);
        if (isFirstThumbProperty.IsFailure)
        {
            throw new ArgumentOutOfRangeException(nameof(thumbId));
        }

        // On each vault change the callback writes the backing field directly instead of going
        // through the setter, so this path never calls UpdateProperty. It then raises
        // PropertyChanged under the given name and refreshes the caption row at thumbNumber.
        isFirstThumbProperty.Value.AddDependency(x =>
        {
            ChangeThumbValueByThumbNumber(thumbNumber, (int)x);
            OnPropertyChanged(propertyChangedLabel);
            RangeProperties[thumbNumber].Value = x.ToString();
        });

        // The localization key comes from the model's thumb at the same index as the row being
        // added.
        AddCaption(caption, $"RangeSlider.{_rangeSlider.Thumbs[thumbNumber].LocalizationId}");
    }

    /// <summary>
    /// Maps a thumb index from 0 to 4 onto its backing field; any other index is ignored.
    /// </summary>
    private void ChangeThumbValueByThumbNumber(int thumbNumber, int value)
    {
        switch (thumbNumber)
        {
            case 0:
                _firstThumbValue = value;
                break;
            case 1:
                _secondThumbValue = value;
                break;
            case 2:
                _thirdThumbValue = value;
                break;
            case 3:
                _fourthThumbValue = value;
                break;
            case 4:
                _fifthThumbValue = value;
                break;
        }
    }

    /// <summary>
    /// The range check requires MinValue to be less than MaxValue, so MinValue -10 with MaxValue 5
    /// is accepted.
    /// </summary>
    private void SetSliderInitialProperties(RangeSliderModel rangeSlider)
    {
        MaxValue = rangeSlider.MaxValue;
        MinValue = rangeSlider.MinValue;

        // Equal limits also fail, for example MinValue 5 with MaxValue 5.
        if (MinValue >= MaxValue)
        {
            throw new ArgumentOutOfRangeException(MinValue.ToString(), "MaxValue value should be greater then MinValue");
        }

        // Only 1 to 5 thumbs are accepted. Each case reads the parameter IDs of the first N thumbs
        // and disables the rest; a model with two thumbs enables First and Second and disables
        // Third to Fifth.
        switch (rangeSlider.Thumbs.Count)
        {
            case 1:
                FirstThumbId = rangeSlider.Thumbs[0].ParameterId;
                SecondDisabled = true;
                ThirdDisabled = true;
                FourthDisabled = true;
                FifthDisabled = true;
                break;
            case 2:
                FirstThumbId = rangeSlider.Thumbs[0].ParameterId;
                SecondThumbId = rangeSlider.Thumbs[1].ParameterId;
                ThirdDisabled = true;
                FourthDisabled = true;
                FifthDisabled = true;
                break;
            case 3:
                FirstThumbId = rangeSlider.Thumbs[0].ParameterId;
                SecondThumbId = rangeSlider.Thumbs[1].ParameterId;
                ThirdThumbId = rangeSlider.Thumbs[2].ParameterId;
                FourthDisabled = true;
                FifthDisabled = true;
                break;
            case 4:
                FirstThumbId = rangeSlider.Thumbs[0].ParameterId;
                SecondThumbId = rangeSlider.Thumbs[1].ParameterId;
                ThirdThumbId = rangeSlider.Thumbs[2].ParameterId;
                FourthThumbId = rangeSlider.Thumbs[3].ParameterId;
                FifthDisabled = true;
                break;
            case 5:
                FirstThumbId = rangeSlider.Thumbs[0].ParameterId;
                SecondThumbId = rangeSlider.Thumbs[1].ParameterId;
                ThirdThumbId = rangeSlider.Thumbs[2].ParameterId;
                FourthThumbId = rangeSlider.Thumbs[3].ParameterId;
                FifthThumbId = rangeSlider.Thumbs[4].ParameterId;
                break;
            default:
                // Zero thumbs, or more than five, end construction here.
                throw new ArgumentOutOfRangeException(rangeSlider.Thumbs.ToString(), "Not allowed count of slider thumbs added!");
        }

        Invert = rangeSlider.Invert;
        // ResourceManager.GetString returns null when no resource has this name, and in that case
        // the raw units ID is shown.
        Units = StaticLoc.ResourceManager.GetString(rangeSlider.UnitsId) ?? rangeSlider.UnitsId;
    }
}
