using System;
using System.Threading;

namespace ZenveRix.FishEye
{
    /// <summary>
    /// The requests that the manage pane hands to its handler; None is 0, what Take yields when
    /// nothing is pending.
    /// </summary>
    enum RequestId
    {
        None = 0,
        ClearShotpoints,
        AddShotpoint,
        AddShotpoints,
        ListCameraSelect,
        SelectPreviousCamera,
        SelectNextCamera,
        SelectCurrentCamera,
        OpenSimpleCameraSelection,
        OpenCameraSelection,
        MakeShot,
        ShowImages,
        MakeScene,
        RenderScene,
        ExitScene,
        Debug
    }

    class Request
    {
        int m_Request;

        /// <summary>
        /// Reads and resets the pending request in one atomic step, so a request is handled at most
        /// once; with nothing pending it yields 0.
        /// </summary>
        public RequestId Take()
        {
            return (RequestId)Interlocked.Exchange(ref m_Request, (int)RequestId.None);
        }

        /// <summary>
        /// A newer request replaces one not yet taken; requests are not queued.
        /// </summary>
        public void Make(RequestId request)
        {
            Interlocked.Exchange(ref m_Request, (int)request);
        }

        public Request()
        {
            m_Request = (int)RequestId.None;
        }
    }
}
