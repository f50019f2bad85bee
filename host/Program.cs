// The start: plays Unity's part for the game (see README).
using System;

namespace Galdelio.Host
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            Console.WriteLine("Galdelio host");
            return 0;
        }
    }
}
