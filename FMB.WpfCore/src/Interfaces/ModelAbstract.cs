/*
 * Defines base model types: a plain marker over Model, and a configurable variant holding an
 * observable ControlBase collection that raises property change through SetProperty when replaced.
 */
using WPF.Base;
using System.Collections.ObjectModel;
using FMB.WpfCore.Controls;

namespace FMB.WpfCore.Interfaces;

public abstract class ModelAbstract : Model;

public abstract class ConfigurableModelAbstract : ModelAbstract, IModel
{
    private ObservableCollection<ControlBase> _controls;

    protected ConfigurableModelAbstract()
    {
        // Assigned through the property so Controls is non-null from construction.
        Controls = new ObservableCollection<ControlBase>();
    }

    public ObservableCollection<ControlBase> Controls
    {
        get => _controls;
        set => SetProperty(ref _controls, value);
    }
}
