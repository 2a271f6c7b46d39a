// Stand-in for the SelsaVel backend: the console host. Usage: ApiServer.exe [prefix], e.g. http://localhost:5080/
using System;
using System.Configuration;
using System.Threading;

namespace ApiServer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            var prefix = args.Length > 0 ? args[0] : ConfigurationManager.AppSettings["apiEndPoint"];
            if (string.IsNullOrWhiteSpace(prefix)) prefix = "http://localhost:5080/";
            var server = new Server(prefix);
            server.OtpGenerated += (phone, otp) => Console.WriteLine("OTP for +" + phone + ": " + otp);
            try { server.Start(); }
            catch (Exception e)
            {
                Console.Error.WriteLine("Cannot listen on " + server.Prefix + ": " + e.Message);
                return 1;
            }
            Console.WriteLine("SelsaVel ApiServer listens on " + server.Prefix + " (press Enter to stop)");
            // Without console input (a service, nohup, stdin closed) it runs until killed.
            if (Console.ReadLine() == null) Thread.Sleep(Timeout.Infinite);
            server.Stop();
            return 0;
        }
    }
}
