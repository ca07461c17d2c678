using System;
using System.Threading;

namespace ZenveRix.FishEye
{
    class Request
    {
        int m_Request;

        /// <summary>
        /// Reads and resets the pending request in one atomic step, so a request is handled at most
        /// once; with nothing pending it yields 0.
        /// </summary>
        public RequestId Take()
        {
            int x = Interlocked.Exchange(ref m_Request, 0);
            System.GC.KeepAlive(this);
            return (RequestId)x;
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
            m_Request = 0;
        }
    }
}
