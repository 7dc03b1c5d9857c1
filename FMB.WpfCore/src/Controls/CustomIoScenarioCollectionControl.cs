/*
 * Holds custom IO scenario controls built from scenario definitions and keeps each one informed of
 * the others' source selections. Every scenario gets SourceChanged as its callback. When one
 * scenario's source changes, each scenario with a different source id receives the new and old
 * value through UpdateSource. Once all scenarios are built, each current source is announced once
 * more with an old value of 0.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Configuration.Generator.Conventions;
using Configuration.Generator.Shared.XmlModels.UiControls;
using FMB.Core;

namespace FMB.WpfCore.Controls
{
    public class CustomIoScenarioCollectionControl : ControlBase
    {
        private ObservableCollection<ControlBase> _customIoControls;

        public CustomIoScenarioCollectionControl(List<CustomIoScenario> scenarios, IEnumerable<IoInfo> ioInfos)
        {
            CustomIoControls = new ObservableCollection<ControlBase>();

            foreach (var customIoScenario in scenarios)
            {
                CustomIoControls.Add(CustomIoScenarioControl.Create(customIoScenario, ioInfos, SourceChanged));
            }

            // A scenario reports its source while it is built, before the later scenarios exist,
            // so each source is reported again once all of them are in the list.
            foreach (var scenario in CustomIoControls.OfType<CustomIoScenarioControl>())
            {
                // Casts the source property's value to int, so a value that is not a boxed int
                // throws here; 0 stands in as the old value.
                SourceChanged(scenario.SourceControl.Property.Id, (int)scenario.SourceControl.Property.GetValue(), 0);
            }
        }

        public ObservableCollection<ControlBase> CustomIoControls
        {
            get => _customIoControls;
            set => SetProperty(ref _customIoControls, value);
        }
        
        public override ControlType ControlType => ControlType.CustomIoScenarioCollection;


        public static ControlBase Create(CustomIoScenarioCollection scenarioControl, IEnumerable<IoInfo> ioInfos)
        {
            return new CustomIoScenarioCollectionControl(scenarioControl.CustomIoScenarios, ioInfos);
        }

        private void SourceChanged(int id, int value, int oldValue)
        {
            // Skips every scenario whose source property id equals the changed id, so scenarios
            // sharing one source id never update each other; a scenario with no source control or
            // property is still updated.
            var scenariosWithOtherSource = CustomIoControls.OfType<CustomIoScenarioControl>()
                .Where(c => c?.SourceControl?.Property?.Id != id)
                .ToList();

            foreach (var c in scenariosWithOtherSource)
            {
                c.UpdateSource(value, oldValue);
            }
        }
    }
}
