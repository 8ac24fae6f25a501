/*
 * Defines a disposable transmitting module that reports versions, loads a serial number or
 * firmware, and sets a backlight.
 */
using System;

namespace QuaroFen.Smartcard.Reader.Artemis.Modules
{
  public interface IExpansionModule : IModule, ITransmit, IDisposable
  {
    string GetVersion();

    bool LoadSerialNumber(string serialNum);

    string GetMagStripeVersion();

    bool LoadFirmware();

    bool SetBacklight(bool on);

    string GetContactReaderVersion();
  }
}
