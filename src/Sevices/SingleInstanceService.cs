/*
 * Keeps one running copy per machine, version and session. The first process creates a named
 * semaphore and listens on a loopback TCP port. Any later process finds the semaphore, sends its
 * command-line arguments to that port and exits. The first instance handles each connection on its
 * own task and passes the space-split text to OnArgumentsReceived, which has to be set before a
 * second copy connects.
 */
using System;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace SelsaVel.Sevices
{
    class SingleInstanceService
    {
        /// <summary>
        /// Embedding the session id makes the name per login session even under the Global prefix,
        /// and a different assembly version also gets a separate name.
        /// </summary>
        private string semaphoreName =
            $@"Global\{Environment.MachineName}-myAppName{Assembly.GetExecutingAssembly().GetName().Version}-sid{Process.GetCurrentProcess().SessionId}";
        internal Action<string[]> OnArgumentsReceived;
        private Semaphore semaphore;
        private string localHost = "127.0.0.2";
        private Int32 localPort = 19191;

        internal bool IsFirstInstance()
        {
            // Finding the semaphore means another copy created it. This copy returns false at
            // once, while a background task forwards the arguments and then ends the process.
            if (Semaphore.TryOpenExisting(semaphoreName, out semaphore))
            {
                Task.Run( () =>
                {
                    SendArguments();
                    Environment.Exit(0);
                });
              
                return false;
            }
            else
            {
                // The handle is kept in a field so the named semaphore stays open while this
                // process runs; the code here relies only on its existence, not its count.
                semaphore = new Semaphore(0, 1, semaphoreName);
                Task.Run(() => this.ListenForArguments());
                return true;
            }
        }

        private void ListenForArguments()
        {
            TcpListener tcpListener = new TcpListener(IPAddress.Parse(localHost), localPort);
            try
            {
                tcpListener.Start();
                // Accepts connections forever; a SocketException, for example when the port is
                // already in use at Start, stops the listener and ends listening.
                while (true)
                {
                    TcpClient client = tcpListener.AcceptTcpClient();
                    Task.Run(() => this.ReceivedMessage(client));
                }
            }
            catch (SocketException e)
            {
                tcpListener.Stop();
            }
        }

        private void ReceivedMessage(TcpClient tcpClient)
        {
            try
            {
                using (var stream = tcpClient?.GetStream())
                {
                    string data = null;
                    Byte[] bytes = new byte[256];
                    int i;
                    // Reads until the sender closes its side, which SendArguments does when its
                    // using block ends.
                    while ((i = stream.Read(bytes, 0, bytes.Length)) != 0)
                    {
                        data += System.Text.Encoding.UTF8.GetString(bytes, 0, i);
                    }

                    // Example: a second copy started as app.exe doc.txt sends those words joined
                    // by spaces, and this yields app.exe and doc.txt, with the executable path
                    // first.
                    this.OnArgumentsReceived.Invoke(data.Split(' '));
                }
            }
            catch (Exception e)
            {
             
            }
        }

        private void SendArguments()
        {
            try
            {
                using (TcpClient client = new TcpClient(localHost, localPort))
                {
                    using (var stream = client.GetStream())
                    {
                        var data = Encoding.UTF8.GetBytes(string.Join(" ", Environment.GetCommandLineArgs()));
                        stream.Write(data, 0, data.Length);
                    }
                }
            }
            catch (Exception ee)
            {
             
            }
        }
    }
}
