/*
 * Declares getting a key identifier and producing attestation and assertion strings for
 * challenges.
 */
using System.Threading.Tasks;

namespace QuaroFen.ArtemisManager.Portable.Interfaces
{
    public interface IAttestationService
    {
        Task<string> GetKey();
        Task<string> GetAttestation(string keyId, string challenge);
        Task<string> GetAssertion(string keyId, string ChallengeValue);
    }
}
