/*
 * Contract for a service that returns byte arrays from key OIDs, a csn and epurse data: host
 * signatures, signed data, diversified keys and key-change values.
 */
namespace QuaroFen.Smartcard.CardEdge.Picopass
{
   public interface ICrypt32Server
   {
      byte[] ComputeHostSignature(byte[] keyOid, byte[] csn, byte[] epurse);
      /// <summary>
      /// The offset and length select the span of data to sign.
      /// </summary>
      byte[] SignData(byte[] data, int offset, int length);
      byte[] GetDiversifiedKey(byte[] keyOid, byte[] csn);
      byte[] ComputeKeyChange(byte[] originalKeyOid, byte[] finalKeyOid, byte[] csn);
   }
}
