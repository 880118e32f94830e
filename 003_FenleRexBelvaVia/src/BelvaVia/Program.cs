/*
 * Declares an entry point whose Main method does nothing.
 */
namespace BelvaVia
{
    class Program
    {
        static void Main(string[] args)
        {
        }
    }
}
