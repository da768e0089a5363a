// A plain stand-in for the maker's registration server, which is a licence server and cannot be had here.
// It always refuses: isActive and checkreg.php (by e-mail or by code) answer "false", and nothing makes them say
// yes. requestActivation answers "valid" for a request with an e-mail, and prints the activation mail it would
// send, "invalid" without one, never "okay". Anything else is 404. Start it on 127.0.0.1 only.
using System;
using System.Net;
using System.Text;
using System.Threading;

namespace RegistrationServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            string prefix = args.Length > 0 ? args[0] : "http://127.0.0.1:8080/";
            Start(prefix);
            Console.WriteLine("Stand-in registration server listening on " + prefix);
            Thread.Sleep(Timeout.Infinite);
        }

        public static HttpListener Start(string prefix)
        {
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add(prefix);
            listener.Start();
            new Thread(() =>
            {
                while (listener.IsListening)
                {
                    try
                    {
                        Answer(listener.GetContext());
                    }
                    catch (Exception) when (!listener.IsListening)
                    {
                    }
                }
            }) { IsBackground = true }.Start();
            return listener;
        }

        private static void Answer(HttpListenerContext context)
        {
            string path = context.Request.Url.AbsolutePath;
            string action = context.Request.QueryString["action"];
            string email = context.Request.QueryString["email"];
            string answer = null;
            if (path == "/checkreg.php" || (path == "/k/api.do" && action == "isActive"))
            {
                answer = "false";
            }
            else if (path == "/k/api.do" && action == "requestActivation")
            {
                answer = string.IsNullOrEmpty(email) ? "invalid" : "valid";
                if (answer == "valid")
                {
                    Console.WriteLine("Would send the activation mail for {1} to {0} (user {2}).",
                        email, context.Request.QueryString["app"], context.Request.QueryString["abid"]);
                }
            }
            context.Response.StatusCode = answer == null ? 404 : 200;
            byte[] body = Encoding.UTF8.GetBytes(answer ?? "not found");
            context.Response.OutputStream.Write(body, 0, body.Length);
            context.Response.Close();
        }
    }
}
