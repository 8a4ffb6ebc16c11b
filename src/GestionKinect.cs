using System;
using System.Text;
using Microsoft.Kinect;
using Microsoft.Speech.AudioFormat;
using Microsoft.Speech.Recognition;
using System.IO;

namespace Freemote_with_KINECT
{
    // Classe contenant la gestion des capteurs Kinect, le démarrage et l'arret des capteurs, l'initialisation du moteur de reconnaissance vocale
    class GestionKinect
    {
        public KinectSensor Sensor { get; private set; }
        public Skeleton[] TabSkeletons { get; private set; }
        public GestureRecognize GestureRecognizer { get; private set; }
        public SpeechRecognitionEngine SpeechEngine { get; private set; }
        public VoiceReconizer SpeechRecognizer { get; private set; }
        public string AudioInfo { get; private set; }

        // Demarre les capteurs Kinect,  initialise la reconnaissance gestuelle, appelle la fonction pour démarrer la reconnaissance audio
        public void ConnectSensor()
        {
            // The first sensor reporting Connected is used. The loop stops as soon as it is found.
            bool SensorAlreadyFound = false;
            var Iterator = KinectSensor.KinectSensors.GetEnumerator();
            while (SensorAlreadyFound == false && Iterator.MoveNext())
            {
                if (Iterator.Current.Status == KinectStatus.Connected)
                {
                    Sensor = Iterator.Current;
                    SensorAlreadyFound = true;
                }
            }
          
            if (Sensor != null)
            {
                //On autorise les capteurs de squelettes
                Sensor.SkeletonStream.Enable();
                
                try
                {
                    Sensor.Start();
                    // On lisse les informations sur la position du squelette
                    TransformSmoothParameters smoothingParam = new TransformSmoothParameters
                    {
                        Smoothing = 0.75f,
                        Correction = 0.0f,
                        Prediction = 0.0f,
                        JitterRadius = 0.05f,
                        MaxDeviationRadius = 0.04f
                    };
                    Sensor.SkeletonStream.Enable(smoothingParam);
                    GestureRecognizer = new GestureRecognize();
                }
                catch (IOException)
                {
                    // If Start throws IOException, Sensor is set back to null and
                    // GestureRecognizer stays unset.
                    this.Sensor = null;
                }
            }
            // On active le flux audio, on active le moteur de reconnaissance vocale
            RecognizerInfo ri = GetKinectRecognizer();

            // Audio runs only if a sensor is connected and a French Kinect recognizer is installed.
            // Otherwise AudioInfo holds the "no speech recognised" resource.
            if (null != ri && Sensor != null)
            {
                SpeechEngine = new SpeechRecognitionEngine(ri.Id);
                // The grammar resource string is converted to ASCII bytes, so non-ASCII characters
                // in it become '?'.
                using (var memoryStream = new MemoryStream(Encoding.ASCII.GetBytes(Properties.Resources.FreeGrammar))) //On charge le fichier de grammaire
                {
                    var g = new Grammar(memoryStream);
                    SpeechEngine.LoadGrammar(g);
                    SpeechRecognizer = new VoiceReconizer();
                }
                //On install les propriétés et on démarre la reconnaissance
                SpeechEngine.SetInputToAudioStream(
                    Sensor.AudioSource.Start(), new SpeechAudioFormatInfo(EncodingFormat.Pcm, 16000, 16, 1, 32000, 2, null));
                // RecognizeMode.Multiple keeps recognising until RecognizeAsyncStop is called in
                // DisconnectSensor.
                SpeechEngine.RecognizeAsync(RecognizeMode.Multiple);
            }
            else
                AudioInfo = Properties.Resources.AucuneParoleReconnue;
        }

        //Vrai si le capteur est connecté
        public bool CurrentSensorConnected()
        {
            if (Sensor == null || Sensor.Status != KinectStatus.Connected)
                return false;
            else
                return true;
        }

        // Arrete les capteurs Kinect
        public void DisconnectSensor()
        {
            if (Sensor != null)
            {
                Sensor.AudioSource.Stop();
                Sensor.Stop();
                Sensor = null; 
            }

            if (SpeechEngine != null)
            {
                SpeechEngine.RecognizeAsyncStop();
                SpeechEngine.Dispose();
                SpeechEngine = null;
            }
        }

        // Fonction appelé a chaque fois que la kinect envoie de nouvelles informations de squelettes
        public void SensorSkeletonFrameReady(object sender, SkeletonFrameReadyEventArgs e)
        {
            // The array is reset first, so a frame that has already been dropped (null) leaves an
            // empty array rather than stale skeletons.
            TabSkeletons = new Skeleton[0];
            using (SkeletonFrame skeletonFrame = e.OpenSkeletonFrame())
            {
                if (skeletonFrame != null)
                {
                    TabSkeletons = new Skeleton[skeletonFrame.SkeletonArrayLength];
                    skeletonFrame.CopySkeletonDataTo(TabSkeletons);
                }
            }
        }

        // Renvoi le capteur de reconaissance audio
        static RecognizerInfo GetKinectRecognizer()
        {
            // This returns the first installed recognizer whose AdditionalInfo flags Kinect as
            // "True" and whose culture is fr-FR, or null if none matches.
            foreach (RecognizerInfo recognizer in SpeechRecognitionEngine.InstalledRecognizers())
            {
                string value;
                recognizer.AdditionalInfo.TryGetValue("Kinect", out value);
                if ("True".Equals(value, StringComparison.OrdinalIgnoreCase) && "fr-FR".Equals(recognizer.Culture.Name, StringComparison.OrdinalIgnoreCase))
                {
                    return recognizer;
                }
            }
            return null;
        }
    }
}
