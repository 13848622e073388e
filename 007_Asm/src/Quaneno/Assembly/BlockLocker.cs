/*
 * Decides whether the program is unlocked by trying an engineering X.509 check, then an offline
 * unlock, then an event-driven Locker. Check waits on a semaphore that the Locker_Unlock and
 * Locker_UnlockFail handlers release, and it shares the office masks with them.
 */
using Miviria.Asm.Common;
using Quaneno.Security;

namespace Quaneno.Assembly
{
	public class BlockLocker
	{
		private Locker locker;
		private OfficeType offices;
		private System.Threading.Semaphore sem;
		private OfficeType successOffices;

		public static void ExportUnlockRequest(System.IO.TextWriter writer)
		{
			HttpUnlockRequest.ExportUnlockRequest(writer);
		}

		public static bool ImportUnlockFile(IUnlockMessageHandler logWriter, System.IO.Stream certStream, System.IO.Stream responseStream)
		{
			return HttpUnlockRequest.ImportUnlockFile(logWriter, certStream, responseStream);
		}

		public bool Check(IUnlockMessageHandler logWriter = null)
		{
			if (logWriter == null)
				logWriter = new NullLogWriter();

			// check for Engineering unlock
			if (ZennonixEngineeringUnlock.CheckX509Unlock(logWriter, new HttpUnlockRequest()))
				return true;

			if (OfflineLocker.IsUnlock())
				return true;

			// The semaphore starts at zero, so WaitOne blocks until a handler releases it or 6000
			// ms pass. Either way, the result is whatever locker.Unlocked reports.
			using (sem = new System.Threading.Semaphore(0, 10))
			{
				locker = new Locker();
				locker.SupportOffices = OfficeType.Linker | OfficeType.Compiler | OfficeType.Fsp;
				offices = OfficeType.NULL;
				successOffices = OfficeType.NULL;

				locker.Unlock += Locker_Unlock;
				locker.UnlockFail += Locker_UnlockFail;
				logWriter.WriteLine("start elsaren-unlock with timeout 6s");
				locker.Check();
				sem.WaitOne(6000);
				logWriter.WriteLine("semaphore release, unlock: " + locker.Unlocked.ToString());

				// The handlers are detached before the using block disposes sem, so later events
				// do not call into the disposed semaphore.
				locker.Unlock -= Locker_Unlock;
				locker.UnlockFail -= Locker_UnlockFail;
				return locker.Unlocked;
			}
		}

		public bool CheckX509Unlock(IUnlockMessageHandler logWriter, bool allowRenew)
		{
			HttpUnlockRequest request = null;
			if (allowRenew)
				request = new HttpUnlockRequest();

			return ZennonixEngineeringUnlock.CheckX509Unlock(logWriter, request);
		}

		public bool RequestUnlock(string serverAddr, string failoverAddr, IUnlockMessageHandler logWriter)
		{
			if (logWriter == null)
				logWriter = new NullLogWriter();

			HttpUnlockRequest request = new HttpUnlockRequest();
			return request.RequestUnlockViaHttp(serverAddr, failoverAddr, logWriter);
		}

		private void Locker_Unlock(OfficeType office)
		{
			// A single successful office wakes Check at once, without waiting for the other
			// offices.
			successOffices |= office;

			offices |= office;
			sem.Release();
		}

		private void Locker_UnlockFail(OfficeType office)
		{
			offices |= office;
			// Release only after every supported office has reported. For example, if Linker and
			// Compiler have failed but Fsp has not yet reported, the mask is incomplete and Check
			// keeps waiting.
			if ((offices & locker.SupportOffices) == locker.SupportOffices)
			{
				sem.Release();
			}
		}
	}
}
