using FendaTia.JSONElements;

namespace CallMeManager
{
    /// <summary>
    /// One invitation letter to print: the apartment's channel, its device and its floor (the
    /// apartment address of a 2Voice extended site, -1 for Ipercom).
    /// </summary>
    public class ChannelPrintInfo
    {
        public JSONChannel jChannel;
        public JSONDevice jDevice;
        public int floor;

        public ChannelPrintInfo(JSONChannel channel, JSONDevice device, int floor)
        {
            jChannel = channel;
            jDevice = device;
            this.floor = floor;
        }
    }
}
