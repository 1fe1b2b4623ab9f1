/*
 * Checks topic routing in PubSubPublisher. Subscribers attach with setPublisher, join topics and
 * receive messages through newMessage. Collector queues what it receives in a BlockingCollection,
 * so assertions wait with timeouts for messages that may arrive on another thread.
 */
using System.Collections.Concurrent;
using System.Threading;
using FensaRa;
using Xunit;

public class PubSubTests
{
    class Collector : PubSubSubscriber<string>
    {
        public BlockingCollection<string> Got = new BlockingCollection<string>();
        public override void newMessage(string newmsg) { Got.Add(newmsg); }
        public bool Leave(string topic) { return unsubscribeFromTopic(topic); }
    }

    [Fact]
    public void PublisherDeliversToEverySubscriberOfTheTopicOnly()
    {
        var pub = new PubSubPublisher<string>();
        var a = new Collector(); var b = new Collector(); var other = new Collector();
        foreach (var s in new[] { a, b, other }) s.setPublisher(pub);
        Assert.True(a.subscribeToTopic("t"));
        Assert.True(b.subscribeToTopic("t"));
        // Subscribing a second time to the same topic returns false.
        Assert.False(a.subscribeToTopic("t"));
        other.subscribeToTopic("u");

        pub.publish("t", "hello");

        string msg;
        Assert.True(a.Got.TryTake(out msg, 2000)); Assert.Equal("hello", msg);
        Assert.True(b.Got.TryTake(out msg, 2000)); Assert.Equal("hello", msg);
        // A short wait is enough to show that no message arrived for topic u.
        Assert.False(other.Got.TryTake(out msg, 200));

        // After leaving t, a gets nothing more, while b still receives.
        Assert.True(a.Leave("t"));
        pub.publish("t", "again");
        Assert.True(b.Got.TryTake(out msg, 2000));
        Assert.False(a.Got.TryTake(out msg, 200));
        a.Dispose(); b.Dispose(); other.Dispose();

        // Disposed subscribers are off the publisher, and none is registered again.
        Assert.False(b.Leave("t"));
        Assert.False(other.subscribeToTopic("v"));
    }
}
