// Stand-in for the server that collects ZalsaTra's sensor snapshots. Listens on 127.0.0.1:PORT;
// for each connection it reads up to <EOF>, prints one line per row of the snapshot table and
// answers "true", or "false" when the message is not a table it can read.
using System;
using System.Data;
using System.IO;
using System.Net;
using System.Net.Sockets;

namespace SnapServer
{
    public static class Program
    {
        static void Main(string[] args)
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, int.Parse(args[0]));
            listener.Start();
            Console.WriteLine("SnapServer listening on 127.0.0.1:" + args[0]);
            while (true)
            {
                using (TcpClient client = listener.AcceptTcpClient())
                {
                    try
                    {
                        StreamReader reader = new StreamReader(client.GetStream());
                        string message = "";
                        char[] buffer = new char[4096];
                        int read;
                        while (!message.Contains("<EOF>") && (read = reader.Read(buffer, 0, buffer.Length)) > 0)
                            message += new string(buffer, 0, read);

                        StreamWriter writer = new StreamWriter(client.GetStream());
                        writer.WriteLine(Print(message));
                        writer.Flush();
                    }
                    catch (IOException e)
                    {
                        Console.WriteLine(e.Message);
                    }
                }
            }
        }

        private static string Print(string message)
        {
            try
            {
                DataSet snapshot = new DataSet();
                snapshot.ReadXml(new StringReader(message.Substring(0, message.IndexOf("<EOF>"))));
                foreach (DataRow row in snapshot.Tables[0].Rows)
                    Console.WriteLine(string.Join(" ", row["Controller"], row["Pin"], row["ms"], row["Value"], row["RegDateTime"]));
                return "true";
            }
            catch (Exception)
            {
                return "false";
            }
        }
    }
}
