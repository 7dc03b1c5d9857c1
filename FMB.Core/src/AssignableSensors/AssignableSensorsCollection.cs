/*
 * Keeps a list of sensor IDs for selection: a "Select ID" placeholder and a "0" entry, plus one
 * entry per ID passed to UpdateSensorsModel. ResetToDefault rebuilds the two fixed entries, and
 * UpdateSensorsModel reconciles the list against a new ID set by removing absent entries and
 * appending new ones. Every collection change, and every property change of an item carrying the
 * item handler, calls OnPropertyChanged for AssignableSensors.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using NLog;
using WPF.Base;

namespace FMB.Core.AssignableSensors;

public class AssignableSensorsCollection : ViewModel
{
    private ObservableCollection<AssignableSensor> _assignableSensors;
    private static readonly Logger _log = LogManager.GetCurrentClassLogger();

    public AssignableSensorsCollection()
    {
        _assignableSensors = new ObservableCollection<AssignableSensor>();
        ResetToDefault();
    }

    public ObservableCollection<AssignableSensor> AssignableSensors
    {
        get => _assignableSensors;
        set => SetProperty(ref _assignableSensors, value);
    }

    public void ResetToDefault()
    {
        // The collection handler is detached first so that Clear and the Adds below raise no
        // notifications and attach no item handlers through it.
        AssignableSensors.CollectionChanged -= AssignableSensors_CollectionChanged;

        foreach (var sensor in _assignableSensors)
        {
            sensor.PropertyChanged -= AssignableSensor_PropertyChanged;
        }
        _assignableSensors.Clear();
        // The placeholder gets no item handler, and it is added before the collection handler is
        // reattached, so its changes raise nothing.
        AssignableSensors.Add(new AssignableSensor("Select ID", "-1", isSelectable: true, isVisible: true));

        // The "0" entry gets its item handler by hand, because the collection handler is still
        // detached at this point.
        var oneWireTemperature = new AssignableSensor("0", "0", isSelectable: true, isVisible: true);
        oneWireTemperature.PropertyChanged += AssignableSensor_PropertyChanged;
        AssignableSensors.Add(oneWireTemperature);
        AssignableSensors.CollectionChanged += AssignableSensors_CollectionChanged;
    }

    public void UpdateSensorsModel(ICollection<string> ids)
    {
        var toRemove = new List<AssignableSensor>();

        // Matching skips "0", so that entry stays whatever IDs arrive; any other entry is dropped
        // only when its IsSelectable is true, and removal is deferred because changing a
        // collection while enumerating it throws.
        foreach (var model in _assignableSensors)
        {
            if(model.Id.Equals("0", StringComparison.Ordinal)) 
                continue;
            
            if (!ids.Contains(model.Id) && model.IsSelectable)
            {
                _log.Debug($"Received ids do not contain: {model.Id}");
                model.PropertyChanged -= AssignableSensor_PropertyChanged;
                toRemove.Add(model);
            }
        }

        // Example with selectable entries "5" and "7" and ids {"7", "9"}: "5" was queued above,
        // "9" is appended here, then "5" is removed below. Duplicate ids add one entry, since the
        // second lookup finds the first.
        foreach (var id in ids)
        {
            var candidate = _assignableSensors.FirstOrDefault(x => x.Id == id);
            if (candidate == null)
            {
                _log.Debug($"New lls id arrived: {id}");
                var newCandidate = new AssignableSensor(id, true, true);
                newCandidate.PropertyChanged += AssignableSensor_PropertyChanged;
                _assignableSensors.Add(newCandidate);
            }
        }

        foreach (var model in toRemove)
        {
            _log.Debug($"Removing lls id: {model.Id}");
            model.PropertyChanged -= AssignableSensor_PropertyChanged;
            _assignableSensors.Remove(model);
        }
    }

    private void AssignableSensors_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
        // Add subscribes each new item, and Remove unsubscribes every item except "0". Reset,
        // Replace and Move leave subscriptions unchanged but still reach the notification below.
        switch (e.Action)
        {
            case NotifyCollectionChangedAction.Add:
                if (e.NewItems is not null)
                {
                    foreach (AssignableSensor newItem in e.NewItems)
                    {
                        newItem.PropertyChanged += AssignableSensor_PropertyChanged;
                    }
                }
                break;

            case NotifyCollectionChangedAction.Remove:
                if (e.OldItems is not null)
                {
                    foreach (AssignableSensor oldItem in e.OldItems)
                    {
                        if (oldItem.Id.Equals("0", StringComparison.Ordinal)) 
                            continue;
                        
                        oldItem.PropertyChanged -= AssignableSensor_PropertyChanged;
                    }
                }
                break;
        }

        OnPropertyChanged(nameof(AssignableSensors));
    }

    /// <summary>
    /// A change to any property of a subscribed item is reported as a change of the whole
    /// AssignableSensors property.
    /// </summary>
    private void AssignableSensor_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        OnPropertyChanged(nameof(AssignableSensors));
    }
}
