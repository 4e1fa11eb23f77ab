// Stand-in for Windows' speech synthesizer (System.Speech), which Mono lacks: it holds only the
// members the program calls, and Voice, which tells the tests what SelectVoice chose. It "speaks"
// by writing each text as a line on standard output.
using System;
using System.Collections.ObjectModel;
using System.Threading;
using System.Threading.Tasks;

namespace System.Speech.Synthesis
{
    public enum SynthesizerState { Ready, Speaking, Paused }

    public class VoiceInfo
    {
        internal VoiceInfo(string name) { Name = name; }
        public string Name { get; }
    }

    public class InstalledVoice
    {
        internal InstalledVoice(VoiceInfo voiceInfo) { VoiceInfo = voiceInfo; }
        public VoiceInfo VoiceInfo { get; }
    }

    public class Prompt { }

    public class SpeakCompletedEventArgs : EventArgs { }

    public sealed class SpeechSynthesizer
    {
        static readonly InstalledVoice[] Installed = { new InstalledVoice(new VoiceInfo("Console")) };
        readonly object _Lock = new object();
        Task _Queue = Task.FromResult(0);
        int _Pending;

        public int Rate { get; set; }
        public int Volume { get; set; } = 100;
        public VoiceInfo Voice { get; private set; }
        public SynthesizerState State => _Pending > 0 ? SynthesizerState.Speaking : SynthesizerState.Ready;
        public event EventHandler<SpeakCompletedEventArgs> SpeakCompleted;

        public ReadOnlyCollection<InstalledVoice> GetInstalledVoices() => Array.AsReadOnly(Installed);

        public void SelectVoice(string name)
        {
            Voice = Array.Find(Installed, v => v.VoiceInfo.Name == name)?.VoiceInfo
                ?? throw new ArgumentException("No installed voice is named " + name, nameof(name));
        }

        public void Speak(string textToSpeak) => Console.WriteLine(textToSpeak);

        /// <summary>
        /// Queues the text behind what is still being spoken, and raises SpeakCompleted once it is spoken.
        /// </summary>
        public Prompt SpeakAsync(string textToSpeak)
        {
            Interlocked.Increment(ref _Pending);
            lock (_Lock)
            {
                _Queue = _Queue.ContinueWith(t =>
                {
                    Speak(textToSpeak);
                    Interlocked.Decrement(ref _Pending);
                    SpeakCompleted?.Invoke(this, new SpeakCompletedEventArgs());
                });
            }
            return new Prompt();
        }
    }
}
