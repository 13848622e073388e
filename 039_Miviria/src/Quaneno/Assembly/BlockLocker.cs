/*
 * Decides whether the product is unlocked by trying three sources in order: an X509 certificate
 * check, an offline unlock, and finally an event-driven Locker whose per-office results are
 * collected until enough have arrived or six seconds pass. The static export and import members
 * and RequestUnlock only forward to HttpUnlockRequest. Check keeps its Locker, semaphore and
 * office masks in instance fields shared with the two event handlers, so overlapping Check calls
 * on one instance would share that state.
 */
using System.Threading;
using Miviria.Asm.Common;
using Quaneno.Security;

namespace Quaneno.Assembly
{
    public class BlockLocker
    {
        Locker locker;
        OfficeType offices;
        Semaphore sem;
        OfficeType successOffices;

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
            {
                logWriter = new Miviria.Asm.Common.NullLogWriter();
            }
            if (ZennonixEngineeringUnlock.CheckX509Unlock(logWriter, new HttpUnlockRequest()))
                return true;

            if (OfflineLocker.IsUnlock())
            {
                return true;
            }

            // The semaphore starts at zero, so WaitOne blocks until a handler releases it or 6000
            // ms pass; the WaitOne result is not checked, so after a timeout Check still returns
            // whatever locker.Unlocked holds.
            using (sem = new Semaphore(0, 10))
            {
                locker = new Locker();
                locker.SupportOffices = OfficeType.AMERICA | OfficeType.CHINA | OfficeType.JAPAN;
                offices = OfficeType.None;
                successOffices = OfficeType.None;


                // Handlers are attached before locker.Check so events raised during the check
                // reach them, and they are detached after the wait.
                locker.Unlock += Locker_Unlock;
                locker.UnlockFail += Locker_UnlockFail;

                logWriter.WriteLine($"start elsaren-unlock with timeout 6s");
                locker.Check();

                sem.WaitOne(6000);
                logWriter.WriteLine($"semaphore release, unlock: {locker.Unlocked}");
                locker.Unlock -= Locker_Unlock;
                locker.UnlockFail -= Locker_UnlockFail;
                return locker.Unlocked;
            }
        }

        /// <summary>
        /// When allowRenew is false, null is passed in place of a new HttpUnlockRequest.
        /// </summary>
        public bool CheckX509Unlock(IUnlockMessageHandler logWriter, bool allowRenew)
        {
            HttpUnlockRequest req = null;
            if (allowRenew)
                req = new HttpUnlockRequest();
            return ZennonixEngineeringUnlock.CheckX509Unlock(logWriter, req);
        }

        public bool RequestUnlock(string serverAddr, string failoverAddr, IUnlockMessageHandler logWriter)
        {
            if (logWriter == null)
            {
                logWriter = new Miviria.Asm.Common.NullLogWriter();
            }
            HttpUnlockRequest httpRequest = new HttpUnlockRequest();
            return httpRequest.RequestUnlockViaHttp(serverAddr, failoverAddr, logWriter);
        }

        /// <summary>
        /// A success from any single office releases the semaphore at once, which ends Check's
        /// wait.
        /// </summary>
        void Locker_Unlock(OfficeType office)
        {
            successOffices |= office;
            offices |= office;
            sem.Release();
        }

        /// <summary>
        /// A failure releases the semaphore only once every supported office has reported, whether
        /// it succeeded or failed. For example, with AMERICA, CHINA and JAPAN supported, failures
        /// from AMERICA and CHINA leave the mask incomplete, so Check keeps waiting for JAPAN or
        /// the timeout.
        /// </summary>
        void Locker_UnlockFail(OfficeType office)
        {
            offices |= office;

            if ((offices & locker.SupportOffices) == locker.SupportOffices)
            {
                sem.Release();
            }
        }
    }


}
