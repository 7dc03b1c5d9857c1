/*
 * Delegate signature for handlers receiving a sender and SelectedMenuEventArgs.
 */
namespace FMB.Configurator.Events;

public delegate void SelectedMenuEventHandler(object sender, SelectedMenuEventArgs args);
