/*
 * LCD node contract: presence, page-image reads by byte page number, text writes, pixel and
 * backlight toggles.
 */
using System;

namespace QuaroFen.Smartcard.Reader.Artemis.Modules.SideCarNodes
{
  public interface ILcdNode
  {
    bool IsPresent();
    byte[] ReadPageImage(byte pageNum);
    void WriteText(String pageData);
    bool SetAllLCDPixels(bool pixelState);
    bool SetBacklight(bool backlightState);
  }
}
