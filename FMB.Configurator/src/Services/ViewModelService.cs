/*
 * Resolves a requested type from the DryIoc container passed to the constructor, but only when
 * that type is registered. Otherwise it throws EntryPointNotFoundException.
 */
using System;
using System.ComponentModel.Design;
using DryIoc;
using FMB.Configurator.Branding;
using FMB.Configurator.Container;
using FMB.Core.Factory;

namespace FMB.Configurator.Services
{
    public class ViewModelService : IViewModelService
    {
        private readonly IContainer _viewModelsContainer;

        public ViewModelService(IContainer componentContext)
        {
            _viewModelsContainer = componentContext;
        }

        public T GetInstance<T>()
        {
            if (_viewModelsContainer.IsRegistered(typeof(T)))
            {
                return _viewModelsContainer.Resolve<T>();
            }

            throw new EntryPointNotFoundException("ViewModel is not registered");
        }
    }
}
