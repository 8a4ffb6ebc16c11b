// Stand-in for the Kinect SDK (Microsoft.Kinect), not the real device: the one sensor replays the
// recording named by KINECT_RECORDING, one line a frame at 30 frames a second, and its microphone
// is the file named by KINECT_AUDIO. A line is "JointType x y z" fields separated by ';'.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading;

namespace Microsoft.Kinect
{
    public enum KinectStatus { Disconnected, Connected }

    /// <summary>
    /// This stub has only six joints, whereas JointType in the Kinect SDK has twenty.
    /// </summary>
    public enum JointType { ShoulderLeft, ElbowLeft, HandLeft, ShoulderRight, ElbowRight, HandRight }

    public enum JointTrackingState { NotTracked, Tracked }

    public enum SkeletonTrackingState { NotTracked, Tracked }

    public struct SkeletonPoint
    {
        public float X { get; set; }
        public float Y { get; set; }
        public float Z { get; set; }
    }

    public struct Joint
    {
        public SkeletonPoint Position { get; set; }
        public JointTrackingState TrackingState { get; set; }
    }

    public class JointCollection
    {
        private readonly Joint[] joints = new Joint[Enum.GetValues<JointType>().Length];

        public Joint this[JointType jointType]
        {
            get { return joints[(int)jointType]; }
            set { joints[(int)jointType] = value; }
        }
    }

    public class Skeleton
    {
        public JointCollection Joints { get; } = new JointCollection();
        public SkeletonTrackingState TrackingState { get; set; }
    }

    public class SkeletonFrame : IDisposable
    {
        private readonly Skeleton[] skeletons;

        public SkeletonFrame(Skeleton[] skeletons) { this.skeletons = skeletons; }

        public int SkeletonArrayLength { get { return skeletons.Length; } }

        public void CopySkeletonDataTo(Skeleton[] skeletonData) { skeletons.CopyTo(skeletonData, 0); }

        /// <summary>
        /// Dispose does nothing in this stub, whereas in the SDK it releases the frame.
        /// </summary>
        public void Dispose() { }
    }

    public class SkeletonFrameReadyEventArgs : EventArgs
    {
        private readonly SkeletonFrame frame;

        public SkeletonFrameReadyEventArgs(SkeletonFrame frame) { this.frame = frame; }

        public SkeletonFrame OpenSkeletonFrame() { return frame; }
    }

    public struct TransformSmoothParameters
    {
        public float Smoothing { get; set; }
        public float Correction { get; set; }
        public float Prediction { get; set; }
        public float JitterRadius { get; set; }
        public float MaxDeviationRadius { get; set; }
    }

    // The smoothing is left to the real device: a recording is replayed as it is.
    public class SkeletonStream
    {
        public void Enable() { }

        public void Enable(TransformSmoothParameters smoothParameters) { }
    }

    public class KinectAudioSource
    {
        private Stream audio;

        public Stream Start()
        {
            string path = Environment.GetEnvironmentVariable("KINECT_AUDIO");
            audio = path == null ? new MemoryStream() : File.OpenRead(path);
            return audio;
        }

        public void Stop() { audio?.Close(); }
    }

    public class KinectSensor
    {
        /// <summary>
        /// Each read builds a new list holding a new sensor, unlike the SDK, whose KinectSensors is
        /// one shared collection of the attached sensors.
        /// </summary>
        public static List<KinectSensor> KinectSensors { get { return new List<KinectSensor> { new KinectSensor() }; } }

        private readonly string recording = Environment.GetEnvironmentVariable("KINECT_RECORDING");
        private volatile bool stopped;

        public KinectSensor()
        {
            // Connected here means only that KINECT_RECORDING is set; the file is first opened by
            // Start, which throws if the file is missing.
            Status = recording == null ? KinectStatus.Disconnected : KinectStatus.Connected;
        }

        public KinectStatus Status { get; private set; }
        public SkeletonStream SkeletonStream { get; } = new SkeletonStream();
        public KinectAudioSource AudioSource { get; } = new KinectAudioSource();

        public event EventHandler<SkeletonFrameReadyEventArgs> SkeletonFrameReady;

        public void Start()
        {
            StreamReader reader = new StreamReader(recording);
            new Thread(() => Replay(reader)) { IsBackground = true }.Start();
        }

        public void Stop() { stopped = true; }

        private void Replay(StreamReader reader)
        {
            using (reader)
            {
                string line;
                while (!stopped && (line = reader.ReadLine()) != null)
                {
                    SkeletonFrameReady?.Invoke(this, new SkeletonFrameReadyEventArgs(new SkeletonFrame(new[] { ReadSkeleton(line) })));
                    Thread.Sleep(1000 / 30);
                }
            }
            Status = KinectStatus.Disconnected;
        }

        private static Skeleton ReadSkeleton(string line)
        {
            Skeleton skeleton = new Skeleton();
            foreach (string field in line.Split(';', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries))
            {
                string[] parts = field.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                skeleton.TrackingState = SkeletonTrackingState.Tracked;
                skeleton.Joints[Enum.Parse<JointType>(parts[0])] = new Joint
                {
                    Position = new SkeletonPoint
                    {
                        X = float.Parse(parts[1], CultureInfo.InvariantCulture),
                        Y = float.Parse(parts[2], CultureInfo.InvariantCulture),
                        Z = float.Parse(parts[3], CultureInfo.InvariantCulture)
                    },
                    TrackingState = JointTrackingState.Tracked
                };
            }
            return skeleton;
        }
    }
}
