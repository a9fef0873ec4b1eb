// Stand-in for the floating licence server. The real server and its protocol are not in the
// sources: this one listens on 127.0.0.1 (a free port, or the one given) and answers every client
// with a refusal line, so the program's licence client (Datalet's ip/port constructor) can run
// against it. It never grants a licence.

namespace Stubs
{
    using System;
    using System.IO;
    using System.Net;
    using System.Net.Sockets;

    public sealed class LicenceServer : IDisposable
    {
        private readonly TcpListener listener;

        public LicenceServer(int port = 0)
        {
            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.BeginAcceptTcpClient(OnAccept, null);
        }

        public int Port { get; }

        private void OnAccept(IAsyncResult result)
        {
            try
            {
                using (TcpClient client = listener.EndAcceptTcpClient(result))
                using (StreamWriter writer = new StreamWriter(client.GetStream()))
                    writer.WriteLine("REFUSED: no licence available");
                listener.BeginAcceptTcpClient(OnAccept, null);
            }
            catch (ObjectDisposedException)
            {
            }
        }

        public void Dispose()
        {
            listener.Stop();
        }
    }
}
