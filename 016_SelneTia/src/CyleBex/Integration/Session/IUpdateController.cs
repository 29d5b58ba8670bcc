/*
 * Schedules promise-returning callbacks, once or periodically. Each call returns a uint handle,
 * which is later used to unschedule or reschedule the job or check whether it is queued.
 */
using System;
using SelneTia.CyleBex.Core.Promises;
namespace SelneTia.CyleBex.Integration.Session
{
    public interface IUpdateController
    {
        uint ScheduleOnce(TimeSpan delay, Func<IBasePromise> del);
        uint ScheduleOnce(Func<IBasePromise> del);
        uint Schedule(TimeSpan period, Func<IBasePromise> del, bool startImmediately = true);
        void Unschedule(uint handle);
        void Reschedule(uint handle, TimeSpan period);
        bool IsEnqueued(uint handle);
        void UnscheduleAll();
    }
}
