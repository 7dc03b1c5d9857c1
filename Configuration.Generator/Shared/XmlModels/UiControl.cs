using System.Xml.Serialization;
using Configuration.Generator.Conventions;
using Configuration.Generator.Enums;
using Configuration.Generator.Shared.XmlModels.Calculators.EcoDrivingCalculator;
using Configuration.Generator.Shared.XmlModels.RangeSlider;
using Configuration.Generator.Shared.XmlModels.UiControls;

namespace Configuration.Generator.Shared.XmlModels;

/// <summary>
/// A described control. The element (class) name selects the generated control, ParameterId and
/// ParameterType the device parameter it edits. Plain values are XML attributes.
/// </summary>
public class UiControl : VisibilityConfigurationBase
{
    [XmlAttribute]
    public ControlType ControlType { get; set; }

    [XmlAttribute]
    public int ParameterId { get; set; }

    /// <summary>
    /// object, string, mac, pin, lls, byte, int16, uint16, int32, uint32, int64, bitmask, uint64,
    /// float or double, in any case.
    /// </summary>
    [XmlAttribute]
    public string ParameterType { get; set; }

    /// <summary>
    /// The localisation key of the caption; the group name is used when it is empty.
    /// </summary>
    [XmlAttribute]
    public string Label { get; set; }

    [XmlAttribute]
    public string GroupName { get; set; }

    [XmlAttribute]
    public string Units { get; set; }

    [XmlAttribute]
    public string WikiUrl { get; set; }

    [XmlAttribute]
    public string Default { get; set; }

    /// <summary>
    /// decimal.MinValue means no lower limit.
    /// </summary>
    [XmlAttribute]
    public decimal Min { get; set; } = decimal.MinValue;

    /// <summary>
    /// decimal.MaxValue means no upper limit.
    /// </summary>
    [XmlAttribute]
    public decimal Max { get; set; } = decimal.MaxValue;

    /// <summary>
    /// Id of the parameter whose value is a further lower limit; 0 means none.
    /// </summary>
    [XmlAttribute]
    public int MinId { get; set; }

    /// <summary>
    /// Id of the parameter whose value is a further upper limit; 0 means none.
    /// </summary>
    [XmlAttribute]
    public int MaxId { get; set; }

    [XmlAttribute]
    public decimal Increment { get; set; } = 1;

    [XmlAttribute]
    public decimal FontSize { get; set; }

    [XmlAttribute]
    public int TextMinLength { get; set; }

    /// <summary>
    /// Longer text is cut to this length.
    /// </summary>
    [XmlAttribute]
    public int TextMaxLength { get; set; } = 160;

    [XmlAttribute]
    public string TextMask { get; set; }

    [XmlAttribute]
    public TextWrapping TextWrap { get; set; }

    [XmlAttribute]
    public string RestrictedChars { get; set; }

    /// <summary>
    /// Name of a validation rule.
    /// </summary>
    [XmlAttribute]
    public string Validate { get; set; }

    /// <summary>
    /// Value converter name; "inttominutes" is known.
    /// </summary>
    [XmlAttribute]
    public string Converter { get; set; }

    [XmlAttribute]
    public bool Disabled { get; set; }

    [XmlAttribute]
    public bool ReadOnly { get; set; }

    [XmlAttribute]
    public string ValueOnDisabled { get; set; }

    [XmlAttribute]
    public bool LabelDockTop { get; set; }

    [XmlAttribute]
    public Orientation Orientation { get; set; }

    /// <summary>
    /// Buttons per row of a state switch; 0 or less keeps the control's default.
    /// </summary>
    [XmlAttribute]
    public int ButtonsInRow { get; set; }

    [XmlAttribute]
    public double RightMargin { get; set; }

    /// <summary>
    /// Localisation key of a parameter list; such string parameters are not sent to the messenger.
    /// </summary>
    [XmlAttribute]
    public string List { get; set; }

    /// <summary>
    /// Device file path of file controls.
    /// </summary>
    [XmlAttribute]
    public string Path { get; set; }

    [XmlAttribute]
    public string CustomIoItemName { get; set; }

    public CollectionConfiguration CollectionConfiguration { get; set; }

    public ListConfiguration ListConfiguration { get; set; }

    public CalculatorModel Calculator { get; set; }

    public RangeSliderModel Slider { get; set; }

    /// <summary>
    /// Child controls of group boxes, groups and tab groups, as elements named by their class.
    /// </summary>
    [XmlElement(typeof(GroupBox)), XmlElement(typeof(CustomIoScenarioCollection)), XmlElement(typeof(Collection)),
     XmlElement(typeof(CustomIoTable)), XmlElement(typeof(FileTransfer)), XmlElement(typeof(CanConfiguration)),
     XmlElement(typeof(Group)), XmlElement(typeof(TableLabel)), XmlElement(typeof(TextBoxMasked)),
     XmlElement(typeof(TextBoxDomain)), XmlElement(typeof(BitMask)), XmlElement(typeof(DropDownList)),
     XmlElement(typeof(XmlModels.UiControls.List)), XmlElement(typeof(Lls)), XmlElement(typeof(NumberInput)),
     XmlElement(typeof(TextBox)), XmlElement(typeof(Mac)), XmlElement(typeof(Pin)), XmlElement(typeof(TabGroup)),
     XmlElement(typeof(PrioritySwitch)), XmlElement(typeof(TableControl)), XmlElement(typeof(CalculatorModel)),
     XmlElement(typeof(ButtonModel)), XmlElement(typeof(RangeSliderModel)), XmlElement(typeof(AutoScan)),
     XmlElement(typeof(DtcControl)), XmlElement(typeof(TimePicker))]
    public List<UiControl> NestedControls { get; set; } = new();
}
