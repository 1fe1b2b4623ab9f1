/*
 * Checks how PubSubSubscriber_StdInt matches replies to their requests. Every message on
 * CONFIG_MANAGER_STANDARD_INT raises NewSubscriberMessage, and waitForStdIntResponse(id, timeout,
 * ref reply) returns true once a reply with that id is available, even if it arrived before the
 * wait began. xUnit builds a new instance for each fact, so each test gets its own publisher and
 * subscriber, wired in the constructor.
 */
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Threading;
using FensaRa;
using FensaRa.Uptk;
using UPTK_Extension;
using Xunit;

public class StdIntSubscriberTests
{
    readonly PubSubPublisher<UPTK_Extension_Wrapper.IPSStandardMessage> mPub = new PubSubPublisher<UPTK_Extension_Wrapper.IPSStandardMessage>();
    readonly PubSubSubscriber_StdInt mSub = new PubSubSubscriber_StdInt();

    public StdIntSubscriberTests()
    {
        mSub.setPublisher(mPub);
        Assert.True(mSub.subscribeToTopic("CONFIG_MANAGER_STANDARD_INT"));
    }

    void Publish(int id, string data)
    {
        mPub.publish("CONFIG_MANAGER_STANDARD_INT", new UPTK_Extension_Wrapper.IPSStandardMessage { id = id, component = "CONFIG_MANAGER_STANDARD_INT", response = "RESPONSE_OK", sData = data });
    }

    [Fact]
    public void EachWaitGetsTheReplyToItsOwnRequestEvenWhenTheReplyCameFirst()
    {
        var seen = new BlockingCollection<string>();
        mSub.NewSubscriberMessage += (s, m) => seen.Add(m.sData);
        Publish(7, "seven");
        Publish(8, "eight");
        // Id -1 marks a notification: it reaches the event, but no wait ever returns it.
        Publish(-1, "notification");
        string data;
        // The test waits until all three messages have been delivered, so the replies are stored
        // before any wait starts.
        for (int i = 0; i < 3; i++)
            Assert.True(seen.TryTake(out data, 2000));

        var reply = new UPTK_Extension_Wrapper.IPSStandardMessage();
        // Waiting for 8 before 7 shows that stored replies are found by id, not taken in arrival
        // order.
        Assert.True(mSub.waitForStdIntResponse(8, 2000, ref reply));
        Assert.Equal("eight", reply.sData);
        Assert.True(mSub.waitForStdIntResponse(7, 2000, ref reply));
        Assert.Equal("seven", reply.sData);
        // Each reply is handed out only once, so a second wait for 7 times out.
        Assert.False(mSub.waitForStdIntResponse(7, 100, ref reply));
        Assert.False(mSub.waitForStdIntResponse(-1, 100, ref reply));
        mSub.Dispose();
    }

    [Fact]
    public void AWaitTimesOutWithoutItsReplyAndWakesWhenTheReplyComesLater()
    {
        var reply = new UPTK_Extension_Wrapper.IPSStandardMessage();
        Publish(4, "other request");
        var clock = Stopwatch.StartNew();
        // A reply to id 4 does not end a wait for 3, which runs its full 300 ms; the 250 ms lower
        // bound allows for timer slack.
        Assert.False(mSub.waitForStdIntResponse(3, 300, ref reply));
        Assert.InRange(clock.ElapsedMilliseconds, 250, 5000);

        // The reply arrives about 200 ms into the wait and wakes it long before the 5000 ms limit.
        ThreadPool.QueueUserWorkItem(_ => { Thread.Sleep(200); Publish(3, "late"); });
        Assert.True(mSub.waitForStdIntResponse(3, 5000, ref reply));
        Assert.Equal("late", reply.sData);
        mSub.Dispose();
    }
}
