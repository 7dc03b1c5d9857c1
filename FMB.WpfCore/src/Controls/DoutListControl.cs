/*
 * Builds one row of controls per digital output for a geozone: an enable switch and spinners for
 * on duration, off duration and active time. Each row's parameter id is the setting's StartId plus
 * its Offset times the row index, plus the geozone number times the list's Offset.
 */
using System.Collections.ObjectModel;
using Configuration.Generator.Conventions;
using Configuration.Generator.Shared.XmlModels;

namespace FMB.WpfCore.Controls;

public class DoutListControl : ControlBase
{
    public DoutListControl(int geozoneNo, DoutConfiguration doutList)
    {
        Items = new ObservableCollection<DoutListItem>();

        // Shift for the whole geozone. For example, geozone 2 with a list Offset of 100, a StartId
        // of 1000 and an item Offset of 3 gives row 1 the id 1000 + 3 + 200 = 1203.
        var offset = geozoneNo * doutList.Offset;
        var enableUi = doutList.Enable;
        var outOnDuration = doutList.DoutOnDuration;
        var outOffDuration = doutList.DoutOffDuration;
        var activeTime = doutList.ActiveTime;

        for (var i = 0; i < doutList.ItemsCount; i++)
        {
            // Overwrites the label on the shared enable model each time around. doutList.Enable is
            // that same object, so each switch is created with its own numbered label, such as
            // "Output 1" for row 0 when ItemsLabel is "Output".
            enableUi.Label = $"{doutList.ItemsLabel} {i + 1}";

            var item = new DoutListItem
            {
                Enable = StateSwitchControl.CreateGeoFencing(enableUi.StartId + enableUi.Offset * i + offset, doutList.Enable, "0"),
                DoutOnDuration =
                    IntegerUpDownControl.Create(outOnDuration.StartId + outOnDuration.Offset * i + offset,
                        outOnDuration, "0", "DoutOnDuration"),
                DoutOffDuration =
                    IntegerUpDownControl.Create(outOffDuration.StartId + outOffDuration.Offset * i + offset,
                        outOffDuration, "0", "DoutOffDuration"),
                ActiveTime =
                    IntegerUpDownControl.Create(activeTime.StartId + activeTime.Offset * i + offset, activeTime, "0",
                        "ActiveTime")
            };

            Items.Add(item);
        }
    }

    public override ControlType ControlType => ControlType.DoutList;

    public ObservableCollection<DoutListItem> Items { get; set; }

    public static DoutListControl Create(int geozoneNo, DoutConfiguration doutList)
    {
        return new DoutListControl(geozoneNo, doutList);
    }
}

public class DoutListItem
{
    public StateSwitchControl Enable { get; set; }

    public IntegerUpDownControl DoutOnDuration { get; set; }

    public IntegerUpDownControl DoutOffDuration { get; set; }

    public IntegerUpDownControl ActiveTime { get; set; }
}
