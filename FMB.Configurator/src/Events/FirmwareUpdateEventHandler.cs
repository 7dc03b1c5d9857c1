/*
 * Delegate signature for handlers that receive a sender and FirmwareUpdateEventArgs.
 */
namespace FMB.Configurator.Events;

public delegate void FirmwareUpdateEventHandler(object sender, FirmwareUpdateEventArgs args);
