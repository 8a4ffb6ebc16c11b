using System.Net;
using System.IO;


namespace Freemote_with_KINECT
{
    // Permet d'envoyer des requetes a la freebox
    public static class MyWebRequest
    {
        public static string psw;
        
        private static string status;
        public static string Status
        {
            set { status = value; }
            get { return status; }
        }


        public static WebRequest request { get; set; }
        public static Stream dataStream { get; set; }

        // Permet de lire la reponse retourné par la freebox (sert pour les tests, imposssible de détecter si la settop box est allumé)
        public static string GetResponse(string message)
        {
            // psw and message are concatenated into the query unencoded, so message can carry
            // extra parameters such as "&repeat=5".
            string queryUri = "http://hd1.freebox.fr/pub/remote_control?code=" + psw + "&key=" + message;
            
            // Create the request.
            request = WebRequest.Create(queryUri);
            // Get the response.
            try
            {
                using WebResponse response = request.GetResponse();
                // Status keeps the status text of the last request that succeeded. A failed
                // request leaves it unchanged.
                Status = ((HttpWebResponse)response).StatusDescription;
                dataStream = response.GetResponseStream();
                using StreamReader reader = new StreamReader(dataStream);
                string responseFromServer= reader.ReadToEnd();
                
                reader.Close();
                dataStream.Close();
                response.Close();
                return responseFromServer;
            }
            catch
            {
            }
            // Any failure, including network errors and HTTP error codes, returns this fixed
            // string instead of throwing.
            return "GARTANIX";
        }
        
    }
}
