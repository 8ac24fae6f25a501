/*
 * Describes a reader instruction set: the RF protocol, a receive speed, an antipassback level, and
 * one string for each card command.
 */
using QuaroFen.Smartcard.Reader;
using QuaroFen.Smartcard.Discovery;

namespace QuaroFen.Smartcard.CardEdge.Picopass.Instructions
{
   public interface IPicoInsructionSet
   {
      RF_Protocol Protocol { get; }
      /// <summary>
      /// RxSpeed is the only settable member, so callers can change the receive speed on an
      /// existing instance.
      /// </summary>
      RF_Speed RxSpeed { get; set; }
      AntipassbackLevel Level { get; }

      string Detect { get; }
      string Halt { get; }
      string Read { get; }
      string Read4 { get; }
      string Write { get; }
      string ReadCheckKd { get; }
      string ReadCheckKc { get; }
      string Check { get; }
      string Reqb { get; }
      string Attrib { get; }
      string Hltb { get; }
      string SelectPage { get; }
   }
}
