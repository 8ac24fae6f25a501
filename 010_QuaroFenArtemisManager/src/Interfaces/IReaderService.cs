/*
 * Base contract for the reader services, declaring only a read-only DeviceContext.
 */
using QuaroFen.ArtemisManager.Models;

namespace QuaroFen.ArtemisManager.Interfaces
{
	public interface IReaderService
	{
		DeviceContext DeviceContext { get; }
	}
}
