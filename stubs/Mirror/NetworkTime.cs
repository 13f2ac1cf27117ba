// Stand-in for Mirror's NetworkTime: no transport, so round trip time is zero and time is the engine's.
namespace Mirror
{
    public static class NetworkTime
    {
        public static double rtt => 0;
    }
}
