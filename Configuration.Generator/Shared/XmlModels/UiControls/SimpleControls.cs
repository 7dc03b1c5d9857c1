namespace Configuration.Generator.Shared.XmlModels.UiControls;

// Described controls that need nothing beyond UiControl: the class name alone selects the control
// the program generates (FMB.WpfCore.Controls.Generators).

/// <summary>State switch over CollectionConfiguration (masked when it has a Mask).</summary>
public class Collection : UiControl
{
}

/// <summary>Drop-down list over CollectionConfiguration or a ListConfiguration's values.</summary>
public class DropDownList : UiControl
{
}

/// <summary>Number box; the ParameterType picks integer, unsigned, long, float or double.</summary>
public class NumberInput : UiControl
{
}

public class TextBox : UiControl
{
}

public class TextBoxMasked : UiControl
{
}

public class TextBoxDomain : UiControl
{
}

public class Mac : UiControl
{
}

public class Pin : UiControl
{
}

/// <summary>A run of parameters described by ListConfiguration.</summary>
public class List : UiControl
{
}

public class BitMask : UiControl
{
}

public class Lls : UiControl
{
}

/// <summary>NestedControls laid out in Orientation, without a box.</summary>
public class Group : UiControl
{
}

/// <summary>Tabs made of its nested GroupBoxes.</summary>
public class TabGroup : UiControl
{
}

public class TableLabel : UiControl
{
}

public class PrioritySwitch : UiControl
{
}

public class TimePicker : UiControl
{
}

public class AutoScan : UiControl
{
}

/// <summary>Table of the IO items whose CustomIoItemName matches.</summary>
public class CustomIoTable : UiControl
{
}

/// <summary>CAN configuration download from the FOTA web service to the device file at Path.</summary>
public class CanConfiguration : UiControl
{
}
