// Stand-in for the Android device's screen and touch: a console that starts the app and takes typed commands.
using System;
using System.Reflection;
using AndroidStandIn;

namespace DeviceConsole
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            Console.WriteLine("Zenbedex device: screen | type <id> <text> | tap <id> | row <listId> <n> | menu <itemId>|home | dialog <button> | back | push <json> | gps <lat> <lon> | wait | quit");
            Device.Start(Assembly.Load("Zenbedex"));
            Console.Write(Device.Screen());
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                if (line.Trim() == "quit")
                    break;
                Console.Write(Device.Run(line));
            }
            return 0;
        }
    }
}
