/*
 * Tests GestureRecognize on hand-built skeletons. Each test saves one or more frames with
 * SaveJointsSkeleton and, after a wait, asks CreaEvent for the event name. Where a key should
 * follow, it reads the request received by a FreeboxTest. It also checks the line fit given by
 * DetectLinePlanP and the handling of an untracked joint.
 */
using System.Threading;
using Microsoft.Kinect;
using Xunit;

// MyWebRequest et les réglages d'environnement sont partagés : les tests ne tournent pas en parallele
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Freemote_with_KINECT.Tests
{
    public class GestesTests
    {
        // Un squelette suivi dont seules les articulations données sont suivies
        internal static Skeleton Squelette(params (JointType type, float x, float y, float z)[] articulations)
        {
            Skeleton skeleton = new Skeleton { TrackingState = SkeletonTrackingState.Tracked };
            foreach (var a in articulations)
                skeleton.Joints[a.type] = new Joint { Position = new SkeletonPoint { X = a.x, Y = a.y, Z = a.z }, TrackingState = JointTrackingState.Tracked };
            return skeleton;
        }

        /// <summary>
        /// Only X and Y are set; Z stays 0 and every joint is NotTracked.
        /// </summary>
        private static Joint[] Points(params (float x, float y)[] points)
        {
            Joint[] joints = new Joint[points.Length];
            for (int i = 0; i < points.Length; i++)
                joints[i].Position = new SkeletonPoint { X = points[i].x, Y = points[i].y };
            return joints;
        }

        [Fact]
        public void BalayageMainDroiteVersLaGaucheEnvoieChaineSuivante()
        {
            using FreeboxTest freebox = new FreeboxTest("1234");
            MyWebRequest.psw = "1234";
            GestureRecognize gestes = new GestureRecognize();
            // Over 15 frames the right hand goes from X 0.3 to 0.3 - 0.05 × 14 = -0.4 at a steady
            // Y of -0.1, while the left hand stays still; this should give "Droite" and the key
            // prgm_inc.
            for (int i = 0; i < 15; i++)
                gestes.SaveJointsSkeleton(Squelette((JointType.HandRight, 0.3f - 0.05f * i, -0.1f, 2f), (JointType.HandLeft, -0.3f, -0.1f, 2f)));

            Thread.Sleep(900);

            Assert.Equal("Droite", gestes.CreaEvent());
            Assert.Equal("/pub/remote_control?code=1234&key=prgm_inc", freebox.Suivante());
        }

        [Fact]
        public void BalayageMainGaucheVersLaDroiteEnvoieChainePrecedente()
        {
            using FreeboxTest freebox = new FreeboxTest("1234");
            MyWebRequest.psw = "1234";
            GestureRecognize gestes = new GestureRecognize();
            // Un balayage a plat : la corrélation X/Y est nulle
            for (int i = 0; i < 15; i++)
                gestes.SaveJointsSkeleton(Squelette((JointType.HandLeft, -0.3f + 0.05f * i, -0.1f, 2f), (JointType.HandRight, 0.3f, -0.1f, 2f)));

            Thread.Sleep(900);

            Assert.Equal("Gauche", gestes.CreaEvent());
            Assert.Equal("/pub/remote_control?code=1234&key=prgm_dec", freebox.Suivante());
        }

        [Fact]
        public void RegressionDonnePenteOrdonneeEtCorrelation()
        {
            GestureRecognize gestes = new GestureRecognize();

            // The four points lie exactly on y = 2x + 1, for example (0.1, 1.2) gives (1.2 - 1) /
            // 0.1 = 2, so the expected slope is 2, the intercept 1 and the correlation 1. The
            // second argument here is the index of the last point: 3 for four points, 2 for three.
            double[] droite = gestes.DetectLinePlanP(Points((0f, 1f), (0.1f, 1.2f), (0.2f, 1.4f), (0.3f, 1.6f)), 3);
            Assert.Equal(2, droite[0], 4);
            Assert.Equal(1, droite[1], 4);
            Assert.Equal(1, droite[2], 4);

            // X constant : la pente reste 0 au lieu d'une division par zéro
            double[] verticale = gestes.DetectLinePlanP(Points((0.5f, 0f), (0.5f, 0.2f), (0.5f, 0.4f)), 2);
            // With slope 0 the expected intercept is 0.2, the mean of the Y values 0, 0.2 and 0.4.
            Assert.Equal(new double[] { 0, 0.2, 0 }, verticale, (a, b) => System.Math.Abs(a - b) < 1e-6);
        }

        [Fact]
        public void ArticulationNonSuivieRepeteLaPositionPrecedente()
        {
            GestureRecognize gestes = new GestureRecognize();
            // The first frame places the right hand at X 0.3.
            gestes.SaveJointsSkeleton(Squelette((JointType.HandRight, 0.3f, 0.1f, 2f)));

            // In the second frame the right hand is NotTracked at (0, 0, 0). Index 2 of the
            // returned array is expected to be the right hand, holding the earlier X of 0.3 and
            // marked Tracked.
            Joint[] mainDroite = gestes.SaveJointsSkeleton(Squelette((JointType.HandLeft, -0.3f, 0.1f, 2f)));

            Assert.Equal(0.3f, mainDroite[2].Position.X);
            Assert.Equal(JointTrackingState.Tracked, mainDroite[2].TrackingState);
        }

        [Fact]
        public void PauseRepondPreAvantDEnvoyerLaTouche()
        {
            using FreeboxTest freebox = new FreeboxTest("1234");
            MyWebRequest.psw = "1234";
            GestureRecognize gestes = new GestureRecognize();
            // Les bras en croix, coudes a angle droit, mains en haut
            gestes.SaveJointsSkeleton(Squelette(
                (JointType.ShoulderRight, 0.2f, 0.4f, 2f), (JointType.ElbowRight, 0.45f, 0.4f, 2f), (JointType.HandRight, 0.45f, 0.65f, 2f),
                (JointType.ShoulderLeft, -0.2f, 0.4f, 2f), (JointType.ElbowLeft, -0.45f, 0.4f, 2f), (JointType.HandLeft, -0.45f, 0.65f, 2f)));

            Thread.Sleep(900);
            // The same pose gives two events in turn: "Pré Pause" after the first wait, "Pause
            // Done" after the second. Only then is the play key expected at the Freebox.
            Assert.Equal("Pré Pause", gestes.CreaEvent());
            Thread.Sleep(900);
            Assert.Equal("Pause Done", gestes.CreaEvent());

            Assert.Equal("/pub/remote_control?code=1234&key=play", freebox.Suivante());
        }
    }
}
