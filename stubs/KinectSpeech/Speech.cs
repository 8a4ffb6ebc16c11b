// Stand-in for the Kinect speech engine (Microsoft.Speech), not a real recognizer: the audio stream
// is read as text, one utterance a line, a line a second; a line that is a phrase (<item>) of a
// loaded SRGS grammar is recognized, with its <tag> as semantic value. SPEECH_CULTURE names the
// culture of the one installed recognizer (fr-FR when unset).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml.Linq;

namespace Microsoft.Speech.AudioFormat
{
    public enum EncodingFormat { Pcm }

    public class SpeechAudioFormatInfo
    {
        public SpeechAudioFormatInfo(EncodingFormat encodingFormat, int samplesPerSecond, int bitsPerSample, int channelCount,
            int averageBytesPerSecond, int blockAlign, byte[] formatSpecificData) { }
    }
}

namespace Microsoft.Speech.Recognition
{
    using Microsoft.Speech.AudioFormat;

    public enum RecognizeMode { Multiple }

    public class RecognizerInfo
    {
        public string Id { get; set; }
        public CultureInfo Culture { get; set; }
        public IDictionary<string, string> AdditionalInfo { get; set; }
    }

    public class Grammar
    {
        // Phrase -> semantic value
        internal readonly Dictionary<string, string> Phrases = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Only the text of each item and its first tag are kept. Unlike the SDK, this stub does
        /// not interpret SRGS rules, alternatives or tag scripts.
        /// </summary>
        public Grammar(Stream stream)
        {
            foreach (XElement item in XDocument.Load(stream).Descendants().Where(e => e.Name.LocalName == "item"))
            {
                string phrase = string.Concat(item.Nodes().OfType<XText>().Select(t => t.Value)).Trim();
                Phrases[phrase] = item.Elements().FirstOrDefault(e => e.Name.LocalName == "tag")?.Value;
            }
        }
    }

    public class SemanticValue
    {
        public object Value { get; set; }
    }

    public class RecognitionResult
    {
        public string Text { get; set; }
        public SemanticValue Semantics { get; set; }
    }

    public class SpeechRecognizedEventArgs : EventArgs
    {
        public RecognitionResult Result { get; set; }
    }

    public class SpeechRecognitionEngine : IDisposable
    {
        private readonly List<Grammar> grammars = new List<Grammar>();
        private readonly ManualResetEvent stopped = new ManualResetEvent(false);
        private Stream input;

        /// <summary>
        /// The recognizer id is ignored here, whereas the SDK builds the engine for the recognizer
        /// it names.
        /// </summary>
        public SpeechRecognitionEngine(string recognizerId) { }

        public event EventHandler<SpeechRecognizedEventArgs> SpeechRecognized;

        public static List<RecognizerInfo> InstalledRecognizers()
        {
            return new List<RecognizerInfo>
            {
                new RecognizerInfo
                {
                    Id = "Texte",
                    Culture = new CultureInfo(Environment.GetEnvironmentVariable("SPEECH_CULTURE") ?? "fr-FR"),
                    AdditionalInfo = new Dictionary<string, string> { { "Kinect", "True" } }
                }
            };
        }

        public void LoadGrammar(Grammar grammar) { grammars.Add(grammar); }

        /// <summary>
        /// The audio format is ignored, and Listen later reads the stream as text.
        /// </summary>
        public void SetInputToAudioStream(Stream audioSource, SpeechAudioFormatInfo audioFormat) { input = audioSource; }

        public void RecognizeAsync(RecognizeMode mode)
        {
            stopped.Reset();
            new Thread(Listen) { IsBackground = true }.Start();
        }

        public void RecognizeAsyncStop() { stopped.Set(); }

        public void Dispose() { stopped.Dispose(); }

        private void Listen()
        {
            StreamReader reader = new StreamReader(input);
            try
            {
                string line;
                while (!stopped.WaitOne(1000) && (line = reader.ReadLine()) != null)
                {
                    string heard = line.Trim();
                    Grammar grammar = grammars.FirstOrDefault(g => g.Phrases.ContainsKey(heard));
                    if (grammar != null)
                        SpeechRecognized?.Invoke(this, new SpeechRecognizedEventArgs
                        {
                            Result = new RecognitionResult { Text = heard, Semantics = new SemanticValue { Value = grammar.Phrases[heard] } }
                        });
                }
            }
            catch (ObjectDisposedException)
            {
                // The microphone was stopped: the end of the stream.
            }
        }
    }
}
