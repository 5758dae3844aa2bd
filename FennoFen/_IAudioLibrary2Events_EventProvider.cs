/*
 * Lets managed code subscribe to and unsubscribe from the InsertRecord event of a COM object
 * through its connection point. The constructor stores the object's connection point container.
 * The first add looks up the connection point, and each add advises a new sink helper that holds
 * the handler and its cookie. Removing a handler unadvises its helper, and removing the last one
 * releases the connection point so a later add looks it up again.
 */
namespace FennoFen
{
    using System;
    using System.Collections;
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.ComTypes;
    using System.Threading;

    internal sealed partial class _IAudioLibrary2Events_EventProvider : _IAudioLibrary2Events_Event, IDisposable
    {
        /// <summary>
        /// Holds one sink helper per add call, even when the same handler is added twice; it is
        /// null before the first add and again after the last remove.
        /// </summary>
        private ArrayList m_aEventSinkHelpers;
        private IConnectionPointContainer m_ConnectionPointContainer;
        private IConnectionPoint m_ConnectionPoint;

        public void add_InsertRecord(_IAudioLibrary2Events_InsertRecordEventHandler handler)
        {
            // Locks on this instance so concurrent add and remove calls see the list and the
            // connection point together.
            Monitor.Enter(this);
            try
            {
                // This is also true after the last handler was removed, so Init runs again then.
                if (this.m_ConnectionPoint == null)
                {
                    this.Init();
                }
                _IAudioLibrary2Events_SinkHelper helper = new _IAudioLibrary2Events_SinkHelper();
                int pdwCookie = 0;
                this.m_ConnectionPoint.Advise(helper, out pdwCookie);
                helper.m_dwCookie = pdwCookie;
                helper.m_InsertRecordDelegate = handler;
                this.m_aEventSinkHelpers.Add(helper);
            }
            finally
            {
                Monitor.Exit(this);
            }
        }

        public void remove_InsertRecord(_IAudioLibrary2Events_InsertRecordEventHandler handler)
        {
            Monitor.Enter(this);
            try
            {
                if (this.m_aEventSinkHelpers != null)
                {
                    int count = this.m_aEventSinkHelpers.Count;
                    int index = 0;
                    if (0 < count)
                    {
                        do
                        {
                            _IAudioLibrary2Events_SinkHelper helper = (_IAudioLibrary2Events_SinkHelper) this.m_aEventSinkHelpers[index];
                            // Only the first helper whose delegate equals the handler is removed,
                            // so a handler added twice needs two removes.
                            if ((helper.m_InsertRecordDelegate != null) && helper.m_InsertRecordDelegate.Equals(handler))
                            {
                                this.m_aEventSinkHelpers.RemoveAt(index);
                                this.m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                                // count was read before RemoveAt, so 1 means the list is now
                                // empty; with two helpers count is 2 and the connection point is
                                // kept.
                                if (count <= 1)
                                {
                                    Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                    this.m_ConnectionPoint = null;
                                    this.m_aEventSinkHelpers = null;
                                }
                                break;
                            }
                            index++;
                        }
                        while (index < count);
                    }
                }
            }
            finally
            {
                Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Needs the container set by the constructor, and asks it for the connection point
        /// matching the interface ID of _IAudioLibrary2Events.
        /// </summary>
        private void Init()
        {
            IConnectionPoint point;
            Guid riid = typeof(_IAudioLibrary2Events).GUID;
            this.m_ConnectionPointContainer.FindConnectionPoint(ref riid, out point);
            this.m_ConnectionPoint = point;
            this.m_aEventSinkHelpers = new ArrayList();
        }

        public _IAudioLibrary2Events_EventProvider(object pContainer)
        {
            this.m_ConnectionPointContainer = (IConnectionPointContainer) pContainer;
        }

        public void Dispose()
        {
            // Runs the finalizer logic now, then tells the GC not to run it again for this
            // instance.
            this.Finalize();
            GC.SuppressFinalize(this);
        }
    }
}
