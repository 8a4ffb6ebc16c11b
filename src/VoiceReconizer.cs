using Microsoft.Speech.Recognition;

namespace Freemote_with_KINECT
{
    // Classe contenant la reconnaissance vocale : envoie a la freebox la touche de la commande reconnue
    class VoiceReconizer
    {
        public string lastEvent;

        // Fonction appelée a chaque fois que le moteur reconnait une phrase de la grammaire FreeGrammar
        public void SpeechRecognized(object sender, SpeechRecognizedEventArgs e)
        {
            lastEvent = e.Result.Text;
            MyWebRequest.GetResponse(e.Result.Semantics.Value.ToString()); // le tag de la phrase est la touche envoyée
        }
    }
}
