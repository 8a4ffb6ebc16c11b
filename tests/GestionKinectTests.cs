/*
 * Tests GestionKinect against the sensor and speech stubs, which are driven by the
 * KINECT_RECORDING and KINECT_AUDIO environment variables. These tests cover the frame handler, a
 * recording that cannot be found and a spoken phrase whose key reaches a FreeboxTest.
 */
using System;
using System.IO;
using Microsoft.Kinect;
using Xunit;

namespace Freemote_with_KINECT.Tests
{
    public class GestionKinectTests
    {
        [Fact]
        public void ImageDeSquelettesRemplitTabSkeletons()
        {
            GestionKinect gestionKinect = new GestionKinect();
            Skeleton[] squelettes = { new Skeleton(), new Skeleton() };

            // The handler is called directly with a frame of two skeletons, and TabSkeletons is
            // expected to hold the same two.
            gestionKinect.SensorSkeletonFrameReady(null, new SkeletonFrameReadyEventArgs(new SkeletonFrame(squelettes)));
            Assert.Equal(squelettes, gestionKinect.TabSkeletons);

            // Une image déja perdue laisse un tableau vide
            gestionKinect.SensorSkeletonFrameReady(null, new SkeletonFrameReadyEventArgs(null));
            Assert.Empty(gestionKinect.TabSkeletons);
        }

        [Fact]
        public void EnregistrementManquantLaisseLeCapteurAbsent()
        {
            // The variable is set, so the stub sensor reports Connected, but its Start would throw
            // on opening the missing file; ConnectSensor is expected to leave Sensor null.
            Environment.SetEnvironmentVariable("KINECT_RECORDING", Path.Combine(Path.GetTempPath(), "absent.txt"));
            GestionKinect gestionKinect = new GestionKinect();

            gestionKinect.ConnectSensor();

            Assert.Null(gestionKinect.Sensor);
            Assert.False(gestionKinect.CurrentSensorConnected());
            Assert.Equal("Aucune parole reconnue", gestionKinect.AudioInfo);
        }

        [Fact]
        public void PhraseReconnueEnvoieSaTouche()
        {
            using FreeboxTest freebox = new FreeboxTest("1234");
            MyWebRequest.psw = "1234";
            string enregistrement = Path.GetTempFileName(), audio = Path.GetTempFileName();
            // The single blank line replays one frame whose skeleton has no joint fields, so it
            // stays NotTracked; then the replay ends and the sensor becomes Disconnected.
            File.WriteAllText(enregistrement, "\n");
            // The speech stub waits one second before reading this line, so the handler attached
            // just after ConnectSensor is in place in time. The phrase is expected to send vol_inc
            // with repeat=5.
            File.WriteAllText(audio, "plus fort\n");
            Environment.SetEnvironmentVariable("KINECT_RECORDING", enregistrement);
            Environment.SetEnvironmentVariable("KINECT_AUDIO", audio);
            GestionKinect gestionKinect = new GestionKinect();

            gestionKinect.ConnectSensor();
            gestionKinect.SpeechEngine.SpeechRecognized += gestionKinect.SpeechRecognizer.SpeechRecognized;

            Assert.Equal("/pub/remote_control?code=1234&key=vol_inc&repeat=5", freebox.Suivante());
            Assert.Equal("plus fort", gestionKinect.SpeechRecognizer.lastEvent);
            gestionKinect.DisconnectSensor();
            File.Delete(enregistrement);
            File.Delete(audio);
        }
    }
}
