using System;
using System.Threading;
using Microsoft.Kinect;

namespace Freemote_with_KINECT
{
    // Point d'entrée : connecte la Kinect, lance les reconnaissances gestuelle et vocale, s'arrete avec le capteur
    class Program
    {
        // Le premier argument est le code de la télécommande de la freebox
        static void Main(string[] args)
        {
            MyWebRequest.psw = args[0];
            GestionKinect gestionKinect = new GestionKinect();
            gestionKinect.ConnectSensor();
            if (gestionKinect.AudioInfo != null)
                Console.WriteLine(gestionKinect.AudioInfo);
            if (gestionKinect.Sensor == null)
            {
                Console.WriteLine("Aucune Kinect connectée");
                return;
            }

            // A chaque image : on sauvegarde les squelettes suivis et on cherche un geste
            gestionKinect.Sensor.SkeletonFrameReady += gestionKinect.SensorSkeletonFrameReady;
            gestionKinect.Sensor.SkeletonFrameReady += (sender, e) =>
            {
                foreach (Skeleton skeleton in gestionKinect.TabSkeletons)
                {
                    if (skeleton.TrackingState != SkeletonTrackingState.Tracked)
                        continue;
                    gestionKinect.GestureRecognizer.SaveJointsSkeleton(skeleton);
                    string evenement = gestionKinect.GestureRecognizer.CreaEvent();
                    if (evenement != "ECHEC GARTANIX")
                        Console.WriteLine(evenement);
                }
            };

            if (gestionKinect.SpeechEngine != null)
            {
                gestionKinect.SpeechEngine.SpeechRecognized += gestionKinect.SpeechRecognizer.SpeechRecognized;
                gestionKinect.SpeechEngine.SpeechRecognized += (sender, e) => Console.WriteLine(gestionKinect.SpeechRecognizer.lastEvent);
            }

            while (gestionKinect.CurrentSensorConnected())
                Thread.Sleep(100);
            gestionKinect.DisconnectSensor();
        }
    }
}
