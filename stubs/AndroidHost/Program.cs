// The host's start: Android starting the app's MainActivity, and its screen read and worked from
// the console, one command a line (see Host).
using System;

namespace AndroidHost
{
    public static class Program
    {
        public static void Main()
        {
            var host = new Host();
            Console.WriteLine("toolbar background: " + host.ToolbarBackground);
            Console.WriteLine(host.Screen());
            string command;
            while ((command = Console.ReadLine()) != null)
            {
                if (command.Trim().Length == 0)
                    continue;
                try
                {
                    Console.WriteLine(host.Do(command));
                }
                catch (Exception e)
                {
                    Console.WriteLine("error: " + e.Message);
                }
            }
        }
    }
}
