/*
 * Entry point that only constructs MainThread; the instance is discarded right after construction.
 */
namespace GameHallServer
{
    class Program
    {
        static void Main(string[] args)
        {
            MainThread cMainThread = new MainThread();
        }
    }
}
