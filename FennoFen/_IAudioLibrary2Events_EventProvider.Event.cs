/*
 * Routes InsertRecord subscriptions on the event interface to add_InsertRecord and
 * remove_InsertRecord. Finalize, under a lock on the provider, unadvises each sink helper's cookie
 * from the connection point and then releases the connection point, swallowing any exception it
 * meets.
 */
namespace FennoFen
{
    using System;
    using System.Runtime.InteropServices;

    internal sealed partial class _IAudioLibrary2Events_EventProvider
    {
        event _IAudioLibrary2Events_InsertRecordEventHandler _IAudioLibrary2Events_Event.InsertRecord
        {
            add { this.add_InsertRecord(value); }
            remove { this.remove_InsertRecord(value); }
        }

        /// <summary>
        /// Detaches every sink still advised and releases the connection point.
        /// </summary>
        private void Finalize()
        {
            System.Threading.Monitor.Enter(this);
            try
            {
                // A null connection point means either no sink was advised or cleanup already ran,
                // so running it a second time does nothing.
                if (this.m_ConnectionPoint != null)
                {
                    foreach (_IAudioLibrary2Events_SinkHelper helper in this.m_aEventSinkHelpers)
                    {
                        this.m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                    }
                    Marshal.ReleaseComObject(this.m_ConnectionPoint);
                    this.m_ConnectionPoint = null;
                    this.m_aEventSinkHelpers = null;
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                System.Threading.Monitor.Exit(this);
            }
        }
    }
}
