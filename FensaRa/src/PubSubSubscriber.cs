/*
 * Base class for a consumer that receives values from a PubSubPublisher through its own queue and
 * handles them on a private background thread. setPublisher must be called before
 * subscribeToTopic, which returns false otherwise. The first successful subscription starts the
 * worker, which drains the queue into newMessage and then sleeps 50 ms between passes. Dispose
 * unsubscribes from every topic, raises the stop flag and waits for the worker to finish its
 * current pass.
 */
using System;
using System.Linq;
using System.Collections.Concurrent;
using System.Threading;


namespace FensaRa
{
    public abstract class PubSubSubscriber<T> : IDisposable
    {
        private PubSubPublisher<T> m_Publisher;
        private ConcurrentQueue<T> m_ColMsgs;
        private Thread m_WorkerThread;
        /// <summary>
        /// Declared volatile so the worker thread sees the change that Dispose makes on another
        /// thread.
        /// </summary>
        private volatile bool m_ShouldStop;
        /// <summary>
        /// Called on the worker thread, once per queued value, in the order the values were
        /// enqueued.
        /// </summary>
        public abstract void newMessage(T newmsg);

        public PubSubSubscriber()
        {

            m_ColMsgs = new ConcurrentQueue<T>();
            m_WorkerThread = new Thread(reader);
            // As a background thread, the worker does not keep the process alive if Dispose is
            // never called.
            m_WorkerThread.IsBackground = true;



        }
        /// <summary>
        /// Set the publsiher for this object
        /// </summary>
        /// <param name="publisher"></param>
        public void setPublisher(PubSubPublisher<T> publisher)
        {
            m_Publisher = publisher;
        }

        public void Dispose()
        {
            try
            {
                // Leave the publisher first, so nothing is queued for a reader that stops.
                if (m_Publisher != null)
                {
                    m_Publisher.unsubscribeFromAllTopics(this);
                }
                m_ShouldStop = true;
                //signal thread to stop
                if (m_WorkerThread.IsAlive)
                {
                    // Join waits for at most one 50 ms sleep plus the handling of whatever is
                    // still queued, since the inner loop ends only when the queue is empty.
                    m_WorkerThread.Join();

                }
            }
            catch (ThreadStateException)
            {

            }
            finally
            {

            }
        }
        /// <summary>
        /// Call to register this to a topic en deliver message
        /// </summary>
        /// <param name="topic"></param>
        /// <returns></returns>
        public bool subscribeToTopic(string topic)
        {
            bool ret = false;
            // A disposed subscriber is not registered again: its reader has stopped for good.
            if (m_Publisher != null && !m_ShouldStop)
            {
                ret = m_Publisher.subscribeToTopic(topic, this);
            }
            // sucestwfullY REGISTER topic start queueu
            if (ret == true && m_WorkerThread.IsAlive == false)
            {
                m_WorkerThread.Start();
                while (m_WorkerThread.IsAlive == false)
                {
                }
            }
            return ret;

        }
        protected bool unsubscribeFromTopic(string topic)
        {
            bool ret = false;
            if (m_Publisher != null)
            {
                ret = m_Publisher.unsubscribeFromTopic(topic, this);
            }
            return ret;

        }
        /// <summary>
        /// Add a the messge to msg to the queue
        /// </summary>
        /// <param name="topic"></param>
        /// <param name="newmsg"></param>
        /// <returns></returns>
        public bool addMsgToqueue(string topic, T newmsg)
        {
            bool ret = false;

            // The topic is not stored, so newMessage receives only the value; the result is always
            // false.
            m_ColMsgs.Enqueue(newmsg);
            return ret;
        }

        /// <summary>
        /// Thread that runs until we are terminated.
        /// </summary>
        public void reader()
        {
            while (!m_ShouldStop)
            {
                T msg;
                // The queue is emptied fully before the stop flag is checked again, so a burst of
                // values is handled without a 50 ms pause between them.
                while (m_ColMsgs.TryDequeue(out msg))
                {
                    newMessage(msg);

                }
                Thread.Sleep(50);
            }
        }
    }
}
