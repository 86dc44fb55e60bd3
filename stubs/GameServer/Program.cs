// Stand-in for the game's servers: serves 127.0.0.1 only. Usage: GameServer [tcpPort] [httpPort]
public static class Program
{
    public static void Main(string[] args)
    {
        int tcpPort = args.Length > 0 ? int.Parse(args[0]) : 2001;
        int httpPort = args.Length > 1 ? int.Parse(args[1]) : 8080;
        CGameServer server = new CGameServer();
        server.Start(tcpPort, httpPort);
        System.Console.WriteLine("Stand-in game server: game protocol on 127.0.0.1:{0}, web on 127.0.0.1:{1}. Lines `stop`/`start` stop and restart it (its players kept), Ctrl+C quits.", server.TcpPort, server.HttpPort);
        bool bRunning = true;
        string line;
        while (null != (line = System.Console.ReadLine()))
        {
            if (bRunning && "stop" == line.Trim())
            {
                server.Stop();
                bRunning = false;
            }
            else if (!bRunning && "start" == line.Trim())
            {
                server.Start(tcpPort, httpPort);
                bRunning = true;
            }
        }
        System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
    }
}
