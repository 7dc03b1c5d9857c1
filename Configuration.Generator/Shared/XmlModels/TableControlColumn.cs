/*
 * One column of a TableControl: a Name plus the controls stacked in that column, read from child
 * elements.
 */
using System.Xml.Serialization;
using Configuration.Generator.Shared.XmlModels.Calculators.EcoDrivingCalculator;
using Configuration.Generator.Shared.XmlModels.RangeSlider;
using Configuration.Generator.Shared.XmlModels.UiControls;

namespace Configuration.Generator.Shared.XmlModels;

public class TableControlColumn
{
    /// <summary>
    /// Column header and localisation key; unique in its table.
    /// </summary>
    [XmlAttribute]
    public string Name { get; set; }

    /// <summary>
    /// XmlSerializer turns each child element into the listed type whose name it carries, so a
    /// TextBox element becomes a TextBox. An element of a type missing from this list is not read
    /// into UiControls. The list matches the one on UiControl.NestedControls and
    /// ViewConfiguration.UiControls, so a new control type has to be listed in all three places.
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
    public List<UiControl> UiControls { get; set; } = new();
}
