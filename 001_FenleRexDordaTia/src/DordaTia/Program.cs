/*
 * Declares an entry point whose Main takes its arguments and does nothing.
 */
using Oracle.ManagedDataAccess.Client;
using FenleRex.DordaTia.Models;
using Newtonsoft.Json;

namespace DordaTia
{
    class Program
    {
        static void Main(string[] args)
        {
        }
    }
}
