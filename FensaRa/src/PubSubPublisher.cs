/*
 * Keeps, per topic string, a list of subscribers and hands each published value to every
 * subscriber of that topic by putting it on that subscriber's own queue. One lock object guards
 * the dictionary and its lists, so subscribing, unsubscribing and publishing from different
 * threads never interleave. A topic's list is created on its first subscription and stays in
 * place, empty, after its last subscriber leaves. Delivery here only enqueues; each subscriber's
 * worker thread later calls its handler.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.Concurrent;
using System.Threading;



namespace FensaRa
{
    public class PubSubPublisher<T>
    {
        private readonly Object syncLock = new Object();
        /// <summary>
        /// Maps each topic to its subscribers; a list holds a subscriber at most once, because
        /// subscribeToTopic checks Contains before adding. It is read or written only while
        /// syncLock is held.
        /// </summary>
        Dictionary<string, List<PubSubSubscriber<T>>> m_SubscribersList;

        public PubSubPublisher()
        {
            m_SubscribersList = new Dictionary<string, List<PubSubSubscriber<T>>>();
        }
        /// <summary>
        /// Threaded safe subscriotn
        /// </summary>
        /// <param name="topic"></param>
        /// <param name="subscriber"></param>
        /// <returns></returns>
        public bool subscribeToTopic(string topic, PubSubSubscriber<T> subscriber)
        {
            bool ret = false;
            lock (syncLock)
            {

                // Returns true only when the subscriber was added: an unknown topic gets a new
                // one-element list, and a subscriber already on the topic leaves the list
                // unchanged and yields false.
                if (m_SubscribersList.ContainsKey(topic))
                {
                    if (m_SubscribersList[topic].Contains(subscriber) == false)
                    {
                        m_SubscribersList[topic].Add(subscriber);
                        ret = true;
                    }
                }
                else
                {

                    List<PubSubSubscriber<T>> l = new List<PubSubSubscriber<T>>();
                    l.Add(subscriber);
                    m_SubscribersList.Add(topic, l);
                    ret = true;
                }
            }
            return ret;
        }
        /// <summary>
        /// VEry simple implementation.
        /// </summary>
        /// <param name="topic"></param>
        /// <param name="subscriber"></param>
        /// <returns></returns>
        public bool unsubscribeFromTopic(string topic, PubSubSubscriber<T> subscriber)
        {
            bool ret = false;

            lock (syncLock)
            {
                // Returns false when the topic is unknown or the subscriber is not on it; a list
                // emptied here stays in the dictionary.
                if (m_SubscribersList.ContainsKey(topic))
                {
                    if (m_SubscribersList[topic].Contains(subscriber))
                    {
                        m_SubscribersList[topic].Remove(subscriber);
                        ret = true;
                    }
                }
            }
            return ret;
        }
        /// <summary>
        /// Removes the subscriber from every topic, so nothing more is queued for it.
        /// </summary>
        /// <param name="subscriber"></param>
        public void unsubscribeFromAllTopics(PubSubSubscriber<T> subscriber)
        {
            lock (syncLock)
            {
                // List.Remove does nothing for topics the subscriber never joined, so every list
                // can be visited without a check.
                foreach (List<PubSubSubscriber<T>> l in m_SubscribersList.Values)
                {
                    l.Remove(subscriber);
                }
            }
        }
        /// <summary>
        /// Thread safe
        /// </summary>
        /// <param name="topic"></param>
        /// <returns></returns>
        private List<PubSubSubscriber<T>> getListOfTopicSubscribers(string topic)
        {
            // Returns the live list from the dictionary, or null for an unknown topic, so callers
            // must keep holding syncLock while they iterate it, as publish does. The lock is
            // re-entrant, so taking it here inside publish's lock does not block.
            lock (syncLock)
            {

                List<PubSubSubscriber<T>> temp = null;
                if (m_SubscribersList.ContainsKey(topic))
                {
                    temp = m_SubscribersList[topic];
                }
                return temp;
            }

        }

        public void publish(string topic, T datatopublish)
        {
            // The lock is held for the whole loop so no subscribe or unsubscribe can change the
            // list while it is enumerated. Publishing to a topic with no entry does nothing.
            lock (syncLock)
            {
                List<PubSubSubscriber<T>> subscribers = getListOfTopicSubscribers(topic);
                if (subscribers != null)
                {
                    //publish message to all susbscribers
                    foreach (PubSubSubscriber<T> subscriber in subscribers)
                    {
                        subscriber.addMsgToqueue(topic, datatopublish);
                    }
                }

            }
        }

    }
}
