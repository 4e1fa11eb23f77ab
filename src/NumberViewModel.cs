/*
 * Runs a number-dictation quiz: on its first use, NextQuestionCommand fills Questions with 100
 * random whole numbers between Numb1 and Numb2. It then moves QuestionIndex forward and reads each
 * number aloud, and QuestionIndex's setter keeps Question in step. CheckAnswerCommand compares the
 * typed Answer with that number, counts right and wrong answers, and speaks the outcome. Every
 * command shares one SpeechSynthesizer and can execute only while its State is Ready. Rate, Volume
 * and SelectedVoice feed that synthesizer.
 */
using MicroMvvm;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Speech.Synthesis;
using System.Threading.Tasks;
using System.Windows.Input;

namespace HapplyHapplyLearn.ViewModels
{
  class NumberViewModel : ObservableObject
    {
        int _NumbSkip = 0;
        private Question _Question;
        private bool _AnswerVisibility = false;
        private bool _CheckVisibility = false;
        private int _Numb1 = 0;
        /// <summary>
        /// No callback is passed; the extra argument is the test Numb2 &gt; value, evaluated
        /// against the current Numb2.
        /// </summary>
        public int Numb1 { get => _Numb1; set => SetProperty(ref _Numb1, value,null, Numb2 > value); }
        private int _Numb2 = 99;
        /// <summary>
        /// This is the mirror of Numb1: the extra argument is Numb1 &lt; value, using the current
        /// Numb1.
        /// </summary>
        public int Numb2 { get => _Numb2; set => SetProperty(ref _Numb2, value, null, Numb1 < value); }

        public SpeechSynthesizer Speech { get => _Speech; set => SetProperty(ref _Speech, value); }

        /// <summary>
        /// _Speech is initialized before this body runs. Every installed voice goes into Voices,
        /// and moving SelectedVoice from -1 to 0 has its setter select the first one.
        /// </summary>
        public NumberViewModel()
        {
            var voices = Speech.GetInstalledVoices();
            foreach (var v in voices)
            {
                Voices.Add(v);
            };
            if (Voices.Count > 0)
            {
                SelectedVoice = 0;
            }
        }

        //朗读
        SpeechSynthesizer _Speech = new SpeechSynthesizer();
        //计数器

        private int _NumbRight = 0;
        public int NumbRight { get => _NumbRight; set => SetProperty(ref _NumbRight, value); }
        private int _NumbWrong = 0;
        public int NumbWrong { get => _NumbWrong; set => SetProperty(ref _NumbWrong, value); }
        public int NumbSkip { get => _NumbSkip; set => SetProperty(ref _NumbSkip, value); }

        string _Answer = "";
        public string Answer { get => _Answer; set => SetProperty(ref _Answer, value); }
        /// <summary>
        /// -1 means no question is selected yet, so the first NextQuestionCommand moves to item 0.
        /// </summary>
        private int _QuestionIndex = -1;
        /// <summary>
        /// Any value set here indexes Questions, so it must lie between 0 and Questions.Count - 1.
        /// </summary>
        public int QuestionIndex { get => _QuestionIndex; set => SetProperty(ref _QuestionIndex, value, () => Question = Questions[value]); }
        public Question Question { get => _Question; set => SetProperty(ref _Question, value); }
        private List<Question> _Questions = new List<Question>();
        public List<Question> Questions { get => _Questions; set => SetProperty(ref _Questions, value); }

        public bool AnswerVisibility { get => _AnswerVisibility; set => SetProperty(ref _AnswerVisibility, value); }
        public bool CheckVisibility { get => _CheckVisibility; set => SetProperty(ref _CheckVisibility, value); }

        private bool _QuestionVisibility = true;
        public bool QuestionVisibility { get => _QuestionVisibility; set => SetProperty(ref _QuestionVisibility, value); }

        private bool _PracticeMode = false;
        public bool PracticeMode
        {
            get => _PracticeMode;
            // True shows the answer and check flags and hides the question; false reverses all
            // three.
            set => SetProperty(ref _PracticeMode, value, () => { 
                if (value)
                {
                    AnswerVisibility = true;
                    QuestionVisibility = false;
                    CheckVisibility = true;
                } else
                {
                    AnswerVisibility = false;
                    QuestionVisibility = true;
                    CheckVisibility = false;
                } 
            });
        }


        /// <summary>
        /// Text is dropped unless the synthesizer is idle. Removing the handler before adding it
        /// keeps one SpeakCompleted subscription however many times this runs.
        /// </summary>
        async private void Speak(string str)
        {
            if (Speech.State == SynthesizerState.Ready)
            {
                await Task.Run(()=> {
                    Speech.SpeakAsync(str);
                    Speech.SpeakCompleted -= Speech_SpeakCompleted;
                    Speech.SpeakCompleted += Speech_SpeakCompleted;
                });
            }
        }

        /// <summary>
        /// The -5 here and the 80 of _Volume reach the synthesizer only through the Rate and Volume
        /// setters. The valid ranges are -10 to 10 and 0 to 100.
        /// </summary>
        int _Rate = -5;

        public int Rate
        {
            get => _Rate;
            set => SetProperty(ref _Rate, value, () => Speech.Rate = value);
        }

        int _Volume = 80;

        public int Volume { get => _Volume;
            set => SetProperty(ref _Volume, value, () => Speech.Volume = value);
        }

        private ObservableCollection<InstalledVoice> _Voices = new ObservableCollection<InstalledVoice>();

        public ObservableCollection<InstalledVoice> Voices
        {
            get => _Voices;
            set => SetProperty(ref _Voices, value);
        }

        int _SelectedVoice = -1;
        /// <summary>
        /// The value indexes Voices, so it must be a valid position in that collection.
        /// </summary>
        public int SelectedVoice { get => _SelectedVoice; set => SetProperty(ref _SelectedVoice, value, () => {
            Speech.SelectVoice(Voices[value].VoiceInfo.Name);
        }); }

        /// <summary>
        /// Makes WPF re-query CanExecute, so the Ready-gated commands re-enable when speech
        /// finishes.
        /// </summary>
        private void Speech_SpeakCompleted(object sender, SpeakCompletedEventArgs e)
        {
            CommandManager.InvalidateRequerySuggested();
        }

        //朗读命令
        public ICommand ReadQuestionCommand =>
            new RelayCommand(
                () =>
                {
                    // Questions is empty until the first NextQuestionCommand, so before it there
                    // is nothing to read.
                    if (QuestionIndex != -1 && Questions[QuestionIndex] != null)
                    {
                        Speak(Questions[QuestionIndex].QuestionRead);
                    }
                }, () => Speech.State == SynthesizerState.Ready
            );



        public ICommand NextQuestionCommand =>
        new RelayCommand(
            () =>
            {
                // The list is built only on a call that finds it empty. Changing Numb1 or Numb2
                // later leaves the questions that already exist unchanged.
                if(Questions.Count ==0)
                {
                    Questions = new List<Question>();
                    // One Random, seeded from the truncated Stopwatch timestamp, draws all 100
                    // numbers.
                    var rd =new Random((int)Stopwatch.GetTimestamp());
                    for (int i = 0; i < 100; i++)
                    {
                        var qu = new Question();
                        // The upper bound of Next is exclusive, hence Numb2 + 1: with Numb1 = 0 and
                        // Numb2 = 99, the results are 0 to 99.
                        qu.QuestionShow = rd.Next(Numb1,Numb2 + 1).ToString();
                        // Shown text, spoken text and expected answer are the same string, so for
                        // a drawn 42 the learner hears 42 and must type exactly "42".
                        qu.QuestionRead = qu.QuestionShow;
                        qu.AnswerShow= qu.QuestionShow;
                        qu.AnswerRead= qu.QuestionShow;
                        Questions.Add(qu);
                    }
                }

                // With 100 questions the index runs from -1 to 99, and later calls do nothing.
                // NumbSkip counts every step, the first one included.
                if (QuestionIndex != Questions.Count - 1)
                {
                    NumbSkip++; QuestionIndex++;
                    ReadQuestionCommand.Execute(null);
                } 
            }, () => Speech.State == SynthesizerState.Ready
        );

        public ICommand CheckAnswerCommand =>
        new RelayCommand(
            () =>
            {
                if (QuestionIndex != -1 && Questions[QuestionIndex] != null)
                {
                    //检查答案是否相等
                    if (Answer == Question.AnswerShow)
                    {
                        // SpeakAsync returns at once, so Answer is cleared while the praise is
                        // still being spoken.
                        NumbRight++;
                        // On a correct answer, this speaks praise plus the next question and
                        // advances the index, and clears Answer for it.
                        if (Questions.Count > 0 && QuestionIndex != Questions.Count - 1)
                        {   Speech.SpeakAsync("答对了!" + Questions[++QuestionIndex].QuestionRead); Answer = ""; }
                        else
                        {
                            // At index 99 the index stays put, so each further right answer adds
                            // to NumbRight and repeats this phrase.
                            Speech.SpeakAsync("答对了!全部完成了!");
                        }
                    }
                    else
                    {
                        // The index and Answer are unchanged. The current number is repeated
                        // through Speak, so nothing is said while the synthesizer is busy.
                        NumbWrong++; Speak("答错了!" + Questions[QuestionIndex].QuestionRead);
                    }
                }
            }, () => Speech.State == SynthesizerState.Ready
        );

    }





}
