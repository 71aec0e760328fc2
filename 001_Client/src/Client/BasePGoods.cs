/*
 * Holds a shared static counter and a fixed-result index lookup.
 */
namespace Client
{
    public static class BasePGoods
    {
        public static int count = 0;
        public static int get_index(int Type)
        {
            return 8;
        }
    }
}
