/*
 * Serves student exam data over TCP. RunServer starts an accept loop on port 4001 of the
 * configured server address, and each accepted client gets its own thread. That thread answers
 * 0xAA queries with a packed record taken from the shared Students list. Client threads read the
 * list, so it has to be set before clients query; a null list makes a query throw, which closes
 * that client's connection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Drabevex.BagorMolot.Domain;
using Drabevex.BagorMolot.Domain.Configs;

namespace Drabevex.BagorMolot.Core.Trainer
{
    internal class MobileService : IMobileService
    {
        public List<Student> Students { get; set; }

        public void RunServer()
        {
            // Runs the accept loop on the thread pool so that RunServer returns at once; the loop
            // ends only when a SocketException is thrown, which is written to the console.
            Task.Run(ServerWorker);
        }

        private async Task ServerWorker()
        {
            var localAddr = IPAddress.Parse(NetworkConfig.GetInstance().IPServer);
            var port = 4001;

            TcpListener server = new TcpListener(localAddr, port);
            server.Start();

            try
            {
                while (true)
                {
                    // AcceptTcpClient blocks this pool thread until a client connects.
                    TcpClient client = server.AcceptTcpClient();

                    // A dedicated thread per client lets the loop return to accepting while
                    // earlier clients are still served.
                    Thread thread = new Thread(HandleClient);
                    thread.Start(client);
                }
            }
            catch (SocketException e)
            {
                Console.WriteLine("SocketException: {0}", e);
            }
        }

        private void HandleClient(object obj)
        {
            var client = (TcpClient)obj;
            var stream = client.GetStream();

            // Requests are read two bytes at a time. A read that returns one byte, a first byte
            // other than 0xAA, or an unknown student id gets no reply.
            var request = new byte[2];
            var response = new byte[128];
            var bytesRead = 0;
            try
            {
                while ((bytesRead = stream.Read(request, 0, request.Length)) != 0)
                {
                    // запрос 0xAA IdStudent(1)
                    // ответ 0xBB Left_sec(2) Lifts(2) Pulse(2) Temperature(4) Name(N)
                    if (bytesRead == 2 && request[0] == 0xAA)
                    {
                        int IdStudent = request[1];
                        var queryStudent = Students.FirstOrDefault(x => x.Id == IdStudent);
                        if (queryStudent != null)
                        {
                            // The counts are cast to 16 bits below, so values outside 0..65535
                            // wrap; for example, 70000 seconds goes out as 4464.
                            var left_sec = (int) queryStudent.Exam.GetRestOfTime().TotalSeconds;
                            var lifts = queryStudent.Exam.Lifts;
                            var pulse = queryStudent.Exam.Pulse;
                            var temperature = queryStudent.Exam.Temperature;
                            var name = queryStudent.Name ?? "";

                            response[0] = 0xBB;
                            // BitConverter writes in the machine's byte order, little-endian on
                            // typical Windows hardware, so 90 seconds goes out as 0x5A 0x00 at
                            // offsets 1 and 2. Lifts follow at 3–4, pulse at 5–6 and the 4-byte
                            // float temperature at 7–10.
                            BitConverter.GetBytes((ushort) left_sec).CopyTo(response, 1);
                            BitConverter.GetBytes((ushort) lifts).CopyTo(response, 3);
                            BitConverter.GetBytes((ushort) pulse).CopyTo(response, 5);
                            BitConverter.GetBytes(temperature).CopyTo(response, 7);

                            var byteName = Encoding.UTF8.GetBytes(name);

                            // Offset 11 holds the UTF-8 byte length of the name, and the name
                            // itself starts at offset 12. The 128-byte buffer leaves room for 116
                            // name bytes; a longer name makes CopyTo throw and ends the
                            // connection.
                            response[11] = (byte) byteName.Length;
                            byteName.CopyTo(response, 12);

                            // Only the filled prefix is sent, so a reply is 12 bytes plus the name
                            // length.
                            stream.Write(response, 0, 12 + byteName.Length);
                        }
                    }
                }
            }
            catch
            {
            }
            finally
            {
                // Reached both on a zero-byte read, when the client has closed, and after any
                // exception, which the empty catch swallows.
                stream.Close();
                client.Close();
            }
        }
    }
}
