/*
 * Receives the InsertRecord event from the COM component and passes it to a single managed
 * delegate; if none is set, the event is ignored.
 */
using System.Runtime.InteropServices;

namespace FennoFen
{
    [ClassInterface(ClassInterfaceType.None)]
    [TypeLibType(TypeLibTypeFlags.FHidden)]
    public sealed class _IAudioLibrary2Events_SinkHelper : _IAudioLibrary2Events
    {
        /// <summary>
        /// Public and zeroed by the constructor; nothing in this class reads it.
        /// </summary>
        public int m_dwCookie;
        public _IAudioLibrary2Events_InsertRecordEventHandler m_InsertRecordDelegate;
        public void InsertRecord()
        {
            if (m_InsertRecordDelegate != null)
            {
                m_InsertRecordDelegate();
                return;
            }
        }

        internal _IAudioLibrary2Events_SinkHelper()
        {
            m_dwCookie = 0;
            m_InsertRecordDelegate = null;
        }
    }
}
