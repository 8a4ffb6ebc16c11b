/*
 * Runs a fake Freebox for the tests. It takes a free local port, starts an HttpListener on it and
 * points the process-wide default web proxy there, so the HTTP requests built by MyWebRequest
 * arrive here whatever host they name. A background thread queues the path and query of each
 * request and then answers: "touche recue" when the code matches, 403 otherwise. Suivante reads
 * that queue, and Dispose closes the listener, which ends the thread.
 */
using System;
using System.Collections.Concurrent;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Freemote_with_KINECT.Tests
{
    // Freebox de test sur 127.0.0.1 : MyWebRequest l'atteint par le proxy, elle garde chaque requete recue
    sealed class FreeboxTest : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly BlockingCollection<string> requetes = new BlockingCollection<string>();

        public FreeboxTest(string code)
        {
            // Binding port 0 lets the system pick an unused port; it is released at once so that
            // the HttpListener can take it.
            TcpListener portLibre = new TcpListener(IPAddress.Loopback, 0);
            portLibre.Start();
            int port = ((IPEndPoint)portLibre.LocalEndpoint).Port;
            portLibre.Stop();
            listener.Prefixes.Add("http://+:" + port + "/");
            listener.Start();
            // DefaultWebProxy is static and stays set after Dispose until the next FreeboxTest
            // replaces it, one more reason the tests run one at a time.
            WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:" + port);
            new Thread(() => Repondre(code)) { IsBackground = true }.Start();
        }

        // La requete recue suivante (chemin et parametres), null si rien n'arrive en 5 s
        public string Suivante()
        {
            return requetes.TryTake(out string requete, 5000) ? requete : null;
        }

        private void Repondre(string code)
        {
            try
            {
                while (true)
                {
                    HttpListenerContext contexte = listener.GetContext();
                    // The request is queued before the code is checked, so refused requests can be
                    // read back too.
                    requetes.Add(contexte.Request.Url.PathAndQuery);
                    if (contexte.Request.QueryString["code"] == code)
                        contexte.Response.OutputStream.Write(Encoding.ASCII.GetBytes("touche recue"));
                    else
                        contexte.Response.StatusCode = 403;
                    contexte.Response.Close();
                }
            }
            catch (Exception)
            {
                // La freebox de test est fermée
            }
        }

        public void Dispose()
        {
            // Closing the listener makes the pending GetContext throw, which ends Repondre through
            // its catch.
            listener.Close();
        }
    }
}
