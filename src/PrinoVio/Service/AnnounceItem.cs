/*
 * Holds one announcement entry as read from the announcement JSON list. isPop holds "1" or "0".
 */
namespace PrinoVio.Service
{
    public class AnnounceItem
    {
        public string Context;
        public string Url;
        public string isPop;
    }
}
