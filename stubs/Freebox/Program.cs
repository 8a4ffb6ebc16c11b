// Stand-in for the Freebox box, not the real device: its HTTP remote control on http://+:PORT/.
// A GET of /pub/remote_control with the right code prints the key (and repeat) and answers 200;
// a wrong or missing code is refused with 403; anything else is 404. Arguments: CODE PORT.
using System;
using System.Net;

string code = args[0];
HttpListener listener = new HttpListener();
listener.Prefixes.Add("http://+:" + args[1] + "/");
listener.Start();
Console.WriteLine("Freebox (stand-in) listening on port " + args[1]);
while (true)
{
    HttpListenerContext context = listener.GetContext();
    HttpListenerRequest request = context.Request;
    if (request.HttpMethod != "GET" || request.Url.AbsolutePath != "/pub/remote_control")
        context.Response.StatusCode = 404;
    else if (request.QueryString["code"] != code)
    {
        Console.WriteLine("refused: wrong code " + request.QueryString["code"]);
        context.Response.StatusCode = 403;
    }
    else
        Console.WriteLine("key=" + request.QueryString["key"] + (request.QueryString["repeat"] == null ? "" : " repeat=" + request.QueryString["repeat"]));
    context.Response.Close();
}
