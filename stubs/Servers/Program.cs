// Stand-in for the game's servers: starts them from settings.json beside the executable and runs until killed, taking commands typed on the console.
using System;
using System.IO;
using System.Threading;
using Newtonsoft.Json;

namespace Servers
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            ServerSettings settings = JsonConvert.DeserializeObject<ServerSettings>(
                File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "settings.json")));
            ManualResetEvent quit = new ManualResetEvent(false);
            Console.CancelKeyPress += delegate (object sender, ConsoleCancelEventArgs e)
            {
                e.Cancel = true;
                quit.Set();
            };
            using (StandInServers servers = StandInServers.Start(settings))
            {
                Console.WriteLine("account server {0}", settings.LoginUrl);
                Console.WriteLine("server list    http://{0}:{1}/DirService.asmx/GetServerList", settings.Host, settings.AccountPort);
                Console.WriteLine("game service   {0}", settings.ServiceUrl);
                Console.WriteLine("push socket    {0}:{1}", settings.Host, servers.PushPort);
                Console.WriteLine("room server    {0}:{1}", settings.Host, servers.RoomPort);
                Thread console = new Thread(delegate ()
                {
                    string line;
                    while ((line = Console.ReadLine()) != null)
                    {
                        string result = servers.Command(line);
                        if (result.Length > 0)
                        {
                            Console.WriteLine(result);
                        }
                    }
                });
                console.IsBackground = true;
                console.Start();
                quit.WaitOne();
            }
            return 0;
        }
    }
}
