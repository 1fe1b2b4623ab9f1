using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using UPTK_Extension;

namespace FensaRa.Uptk
{
    /// <summary>
    /// Subscriber of standard-interface messages. Every message raises NewSubscriberMessage; a reply
    /// (id >= 0) is also kept until waitForStdIntResponse takes it, so a reply that comes before the
    /// wait starts is not lost. Only the latest MAX_KEPT_REPLIES replies are kept.
    /// </summary>
    public class PubSubSubscriber_StdInt : PubSubSubscriber<UPTK_Extension_Wrapper.IPSStandardMessage>
    {
        public delegate void NewSubscriberMessageHandler(object sender, UPTK_Extension_Wrapper.IPSStandardMessage msg);
        public event NewSubscriberMessageHandler NewSubscriberMessage;

        private const int MAX_KEPT_REPLIES = 64;
        private readonly Dictionary<int, UPTK_Extension_Wrapper.IPSStandardMessage> mReplies = new Dictionary<int, UPTK_Extension_Wrapper.IPSStandardMessage>();

        public override void newMessage(UPTK_Extension_Wrapper.IPSStandardMessage newmsg)
        {
            if (newmsg.id >= 0)
            {
                lock (mReplies)
                {
                    if (mReplies.Count >= MAX_KEPT_REPLIES)
                    {
                        mReplies.Remove(mReplies.Keys.Min());
                    }
                    mReplies[newmsg.id] = newmsg;
                    Monitor.PulseAll(mReplies);
                }
            }
            NewSubscriberMessage?.Invoke(this, newmsg);
        }

        /// <summary>
        /// Waits up to timeoutMs for the reply to the request SendCommand returned sentId for.
        /// </summary>
        public bool waitForStdIntResponse(int sentId, int timeoutMs, ref UPTK_Extension_Wrapper.IPSStandardMessage reply)
        {
            if (sentId < 0)
            {
                return false;
            }
            DateTime end = DateTime.UtcNow.AddMilliseconds(timeoutMs);
            lock (mReplies)
            {
                while (!mReplies.ContainsKey(sentId))
                {
                    int left = (int)(end - DateTime.UtcNow).TotalMilliseconds;
                    if (left <= 0)
                    {
                        return false;
                    }
                    Monitor.Wait(mReplies, left);
                }
                reply = mReplies[sentId];
                mReplies.Remove(sentId);
                return true;
            }
        }
    }
}
