// Stands in for an MQTT client package (none serves net48): a minimal MQTT 3.1.1 client over TCP,
// written from the protocol specification. It connects with a clean session, subscribes, publishes
// with QoS 0 or 1, receives on a reader thread and keeps the connection alive with PINGREQ.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace MqttClient
{
    public class MqttConnection : IDisposable
    {
        private const int CONNECT = 1, CONNACK = 2, PUBLISH = 3, PUBACK = 4, SUBSCRIBE = 8, SUBACK = 9, PINGREQ = 12, DISCONNECT = 14;

        private readonly string mHost;
        private readonly int mPort;
        private readonly string mClientId;
        private readonly int mKeepAliveSeconds;
        private readonly object mWriteLock = new object();
        private readonly ConcurrentDictionary<int, TaskCompletionSource<byte[]>> mWaiting = new ConcurrentDictionary<int, TaskCompletionSource<byte[]>>();
        private TcpClient mTcp;
        private Stream mStream;
        private Timer mPingTimer;
        private int mNextPacketId;
        private int mClosed;
        private long mLastReceived;
        private volatile bool mConnected;

        /// <summary>Raised on the reader thread with the topic and the payload of each PUBLISH received.</summary>
        public event Action<string, byte[]> MessageReceived;

        /// <summary>Raised once when the connection ends; the exception is null after Disconnect.</summary>
        public event Action<Exception> Disconnected;

        public bool IsConnected => mConnected;

        public MqttConnection(string host, int port, string clientId, int keepAliveSeconds = 60)
        {
            mHost = host;
            mPort = port;
            mClientId = clientId;
            mKeepAliveSeconds = keepAliveSeconds;
        }

        public async Task ConnectAsync(TimeSpan timeout)
        {
            mTcp = new TcpClient();
            try
            {
                await mTcp.ConnectAsync(mHost, mPort).ConfigureAwait(false);
            }
            catch (SocketException)
            {
                close(null);
                throw;
            }
            mStream = mTcp.GetStream();
            var body = new MemoryStream();
            writeString(body, "MQTT");
            body.WriteByte(4);                  // protocol level 3.1.1
            // Only the clean-session flag is set, so no user name, password or will can be sent,
            // although MQTT 3.1.1 allows all three in CONNECT.
            body.WriteByte(0x02);               // clean session
            body.WriteByte((byte)(mKeepAliveSeconds >> 8));
            body.WriteByte((byte)mKeepAliveSeconds);
            writeString(body, mClientId);
            Task<byte[]> connack = expect(CONNACK, 0);
            mLastReceived = DateTime.UtcNow.Ticks;
            new Thread(readLoop) { IsBackground = true, Name = "MQTT reader " + mClientId }.Start();
            send(CONNECT << 4, body.ToArray());
            byte[] ack;
            try
            {
                ack = await wait(CONNACK, 0, connack, timeout).ConfigureAwait(false);
            }
            catch (TimeoutException ex)
            {
                close(ex);
                throw;
            }
            if (ack[1] != 0)
            {
                close(null);
                throw new IOException("The MQTT broker refused the connection, return code " + ack[1]);
            }
            mConnected = true;
            int period = mKeepAliveSeconds * 500;
            mPingTimer = new Timer(ping, null, period, period);
        }

        /// <summary>Returns the QoS the broker granted, or 0x80 when it refused the subscription.</summary>
        public async Task<byte> SubscribeAsync(string topicFilter, int qos, TimeSpan timeout)
        {
            int id = nextPacketId();
            var body = new MemoryStream();
            body.WriteByte((byte)(id >> 8));
            body.WriteByte((byte)id);
            writeString(body, topicFilter);
            body.WriteByte((byte)qos);
            Task<byte[]> suback = expect(SUBACK, id);
            send((SUBSCRIBE << 4) | 0x02, body.ToArray());
            byte[] ack = await wait(SUBACK, id, suback, timeout).ConfigureAwait(false);
            return ack[2];
        }

        /// <summary>With QoS 1 the task ends when the broker acknowledges the message.</summary>
        public async Task PublishAsync(string topic, byte[] payload, int qos, TimeSpan timeout)
        {
            var body = new MemoryStream();
            writeString(body, topic);
            int id = 0;
            Task<byte[]> puback = null;
            if (qos > 0)
            {
                id = nextPacketId();
                body.WriteByte((byte)(id >> 8));
                body.WriteByte((byte)id);
                puback = expect(PUBACK, id);
            }
            body.Write(payload, 0, payload.Length);
            // The QoS bits go straight into the header, but only a PUBACK is ever awaited. Under
            // MQTT 3.1.1 a broker answers a QoS 2 publish with PUBREC, which the reader loop never
            // matches, so such a call ends in TimeoutException instead of running the PUBREC,
            // PUBREL, PUBCOMP exchange.
            send((PUBLISH << 4) | (qos << 1), body.ToArray());
            if (puback != null)
            {
                await wait(PUBACK, id, puback, timeout).ConfigureAwait(false);
            }
        }

        public void Disconnect()
        {
            try
            {
                if (mConnected)
                {
                    send(DISCONNECT << 4, new byte[0]);
                }
            }
            catch (IOException)
            {
            }
            close(null);
        }

        public void Dispose()
        {
            Disconnect();
        }

        private int nextPacketId()
        {
            int id;
            do
            {
                id = Interlocked.Increment(ref mNextPacketId) & 0xFFFF;
            } while (id == 0);
            return id;
        }

        private Task<byte[]> expect(int type, int id)
        {
            var tcs = new TaskCompletionSource<byte[]>(TaskCreationOptions.RunContinuationsAsynchronously);
            mWaiting[(type << 16) | id] = tcs;
            return tcs.Task;
        }

        private async Task<byte[]> wait(int type, int id, Task<byte[]> reply, TimeSpan timeout)
        {
            if (await Task.WhenAny(reply, Task.Delay(timeout)).ConfigureAwait(false) != reply)
            {
                mWaiting.TryRemove((type << 16) | id, out _);
                throw new TimeoutException("No answer from the MQTT broker at " + mHost + ":" + mPort);
            }
            return await reply.ConfigureAwait(false);
        }

        private void send(int header, byte[] body)
        {
            var packet = new MemoryStream();
            packet.WriteByte((byte)header);
            int length = body.Length;
            do
            {
                int digit = length % 128;
                length /= 128;
                packet.WriteByte((byte)(length > 0 ? digit | 0x80 : digit));
            } while (length > 0);
            packet.Write(body, 0, body.Length);
            try
            {
                lock (mWriteLock)
                {
                    if (mStream == null)
                    {
                        throw new IOException("The MQTT connection is closed");
                    }
                    packet.WriteTo(mStream);
                    mStream.Flush();
                }
            }
            catch (Exception ex) when (ex is IOException || ex is ObjectDisposedException || ex is SocketException)
            {
                close(ex);
                throw new IOException("The MQTT connection is closed", ex);
            }
        }

        private void readLoop()
        {
            Stream stream = mStream;
            try
            {
                while (true)
                {
                    int header = stream.ReadByte();
                    if (header < 0)
                    {
                        throw new EndOfStreamException("The MQTT broker closed the connection");
                    }
                    int length = 0;
                    for (int shift = 0; ; shift += 7)
                    {
                        int b = stream.ReadByte();
                        if (b < 0)
                        {
                            throw new EndOfStreamException("The MQTT broker closed the connection");
                        }
                        length |= (b & 0x7F) << shift;
                        if ((b & 0x80) == 0)
                        {
                            break;
                        }
                    }
                    byte[] body = new byte[length];
                    for (int read = 0; read < length;)
                    {
                        int n = stream.Read(body, read, length - read);
                        if (n <= 0)
                        {
                            throw new EndOfStreamException("The MQTT broker closed the connection");
                        }
                        read += n;
                    }
                    Interlocked.Exchange(ref mLastReceived, DateTime.UtcNow.Ticks);
                    int type = header >> 4;
                    if (type == PUBLISH)
                    {
                        received(header, body);
                    }
                    else if (type == CONNACK || type == PUBACK || type == SUBACK)
                    {
                        int id = type == CONNACK ? 0 : (body[0] << 8) | body[1];
                        if (mWaiting.TryRemove((type << 16) | id, out var tcs))
                        {
                            tcs.TrySetResult(body);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                close(ex);
            }
        }

        private void received(int header, byte[] body)
        {
            int topicLength = (body[0] << 8) | body[1];
            string topic = Encoding.UTF8.GetString(body, 2, topicLength);
            int pos = 2 + topicLength;
            int qos = (header >> 1) & 3;
            if (qos > 0)
            {
                if (qos == 1)
                {
                    // Only QoS 1 deliveries are acknowledged. For QoS 2, MQTT 3.1.1 requires the
                    // client to send PUBREC and later PUBCOMP, and this stub sends neither: it
                    // skips the packet id and passes the payload on once.
                    send(PUBACK << 4, new[] { body[pos], body[pos + 1] });
                }
                pos += 2;
            }
            byte[] payload = new byte[body.Length - pos];
            Array.Copy(body, pos, payload, 0, payload.Length);
            MessageReceived?.Invoke(topic, payload);
        }

        private void ping(object state)
        {
            // No packet for one and a half keep-alive periods: the broker is gone.
            if (DateTime.UtcNow.Ticks - Interlocked.Read(ref mLastReceived) > TimeSpan.FromSeconds(mKeepAliveSeconds * 1.5).Ticks)
            {
                close(new TimeoutException("No answer from the MQTT broker at " + mHost + ":" + mPort));
                return;
            }
            try
            {
                send(PINGREQ << 4, new byte[0]);
            }
            catch (IOException)
            {
            }
        }

        private void close(Exception reason)
        {
            if (Interlocked.Exchange(ref mClosed, 1) != 0)
            {
                return;
            }
            mConnected = false;
            mPingTimer?.Dispose();
            lock (mWriteLock)
            {
                mStream = null;
            }
            mTcp?.Close();
            foreach (var key in mWaiting.Keys)
            {
                if (mWaiting.TryRemove(key, out var tcs))
                {
                    tcs.TrySetException(new IOException("The MQTT connection is closed", reason));
                }
            }
            Disconnected?.Invoke(reason);
        }

        private static void writeString(Stream stream, string text)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(text);
            stream.WriteByte((byte)(bytes.Length >> 8));
            stream.WriteByte((byte)bytes.Length);
            stream.Write(bytes, 0, bytes.Length);
        }
    }
}
