/*
 * Runs a spoken quiz over Questions: NextQuestionCommand moves QuestionIndex forward and reads the
 * new item, and CheckAnswerCommand compares the typed Answer with Question.AnswerShow, updates the
 * counters and speaks the result. QuestionIndex's setter keeps Question in step with
 * Questions[QuestionIndex]. One SpeechSynthesizer serves every command, and each command can
 * execute only while that synthesizer's State is Ready. Rate, Volume and SelectedVoice copy their
 * values into the synthesizer, and PracticeMode flips three visibility flags together.
 */
using MicroMvvm;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Speech.Synthesis;
using System.Threading.Tasks;
using System.Windows.Input;

namespace HapplyHapplyLearn.ViewModels
{
  class CustomTextLessonModel : ObservableObject
    {
        private int _NumbSkip = 0;
        private Lesson _Lesson;
        private Question _Question;
        private bool _AnswerVisibility = false;
        private bool _CheckVisibility = false;
        private bool _OrderMode = false;

        public SpeechSynthesizer Speech { get => _Speech; set => SetProperty(ref _Speech, value); }

        /// <summary>
        /// Field initializers run before this body, including _Speech declared further down, so
        /// Speech is already live here. All installed voices are copied into Voices, and moving
        /// SelectedVoice from -1 to 0 has its setter select the first one; with no voices
        /// installed, nothing is selected.
        /// </summary>
        public CustomTextLessonModel()
        {
            var voices = Speech.GetInstalledVoices();
            foreach (var v in voices)
            {
                Voices.Add(v);
            }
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
        /// -1 means no question is selected yet. ReadQuestionCommand and CheckAnswerCommand check
        /// for it before indexing.
        /// </summary>
        private int _QuestionIndex = -1;
        /// <summary>
        /// Every value set here indexes Questions, so it has to lie between 0 and Questions.Count -
        /// 1.
        /// </summary>
        public int QuestionIndex { get => _QuestionIndex; set => SetProperty(ref _QuestionIndex, value, () => Question = Questions[value]); }
        public Lesson Lesson { get => _Lesson; set => SetProperty(ref _Lesson, value); }
        public Question Question { get => _Question; set => SetProperty(ref _Question, value); }
        private List<Question> _Questions = new List<Question>();
        /// <summary>
        /// While this list stays empty, NextQuestionCommand does nothing, because Count - 1 equals
        /// the starting index -1.
        /// </summary>
        public List<Question> Questions { get => _Questions; set => SetProperty(ref _Questions, value); }

        public bool AnswerVisibility { get => _AnswerVisibility; set => SetProperty(ref _AnswerVisibility, value); }
        public bool CheckVisibility { get => _CheckVisibility; set => SetProperty(ref _CheckVisibility, value); }

        private bool _QuestionVisibility = true;
        public bool QuestionVisibility { get => _QuestionVisibility; set => SetProperty(ref _QuestionVisibility, value); }

        private bool _PracticeMode = false;
        public bool PracticeMode
        {
            get => _PracticeMode;
            // True turns AnswerVisibility and CheckVisibility on and QuestionVisibility off; false
            // sets the opposite three values.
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

        public bool OrderMode { get => _OrderMode; set => SetProperty(ref _OrderMode, value); }

        /// <summary>
        /// Text is dropped unless the synthesizer is idle. Removing the handler before adding it
        /// keeps one SpeakCompleted subscription however often this runs.
        /// </summary>
        async private void Speak(string str)
        {
            if(Speech.State == SynthesizerState.Ready)
            { 
              await Task.Run( ()=> {
                Speech.SpeakAsync(str);
                Speech.SpeakCompleted -= Speech_SpeakCompleted;
                Speech.SpeakCompleted += Speech_SpeakCompleted; } );
            }
        }

        /// <summary>
        /// Only the Rate setter copies a value into Speech.Rate, so this -5 stays in the model
        /// until Rate is set; Volume and its 80 work the same way. The synthesizer takes rates from
        /// -10 to 10 and volumes from 0 to 100.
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
        /// Selects by the name of Voices[value], so the value must be a valid index into Voices.
        /// </summary>
        public int SelectedVoice { get => _SelectedVoice; set => SetProperty(ref _SelectedVoice, value, () => {
            Speech.SelectVoice(Voices[value].VoiceInfo.Name);
        }); }

        /// <summary>
        /// Making WPF re-query CanExecute once speech ends lets the Ready-gated commands become
        /// enabled again without further input.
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
                    if (QuestionIndex != -1 && Questions[QuestionIndex] != null)
                    {
                        Speak(Questions[QuestionIndex].QuestionRead);
                    }
                }, () => Speech.State == SynthesizerState.Ready
            );



        /// <summary>
        /// Each read of a command property builds a new RelayCommand. With three questions the
        /// index goes -1, 0, 1, 2, and later calls change nothing; NumbSkip counts every step,
        /// including the first one from -1.
        /// </summary>
        public ICommand NextQuestionCommand =>
        new RelayCommand(
            () =>
            {


                if (QuestionIndex != Questions.Count - 1)
                {

                    NumbSkip++; QuestionIndex++;
                    ReadQuestionCommand.Execute(null);
                }
            }, () => Speech.State == SynthesizerState.Ready
        );

        /// <summary>
        /// The match is an exact, case-sensitive string comparison with AnswerShow.
        /// </summary>
        public ICommand CheckAnswerCommand =>
        new RelayCommand(
            () =>
            {
                if (QuestionIndex != -1 && Questions[QuestionIndex] != null)
                {
                    //检查答案是否相等
                    if (Answer == Question.AnswerShow)
                    {
                        NumbRight++;
                        // ++QuestionIndex goes through the setter, so Question already holds the
                        // next item. Speech.Speak blocks until the phrase ends, and Answer is
                        // cleared only after that. On the last question the index stays put, so
                        // each further right answer adds to NumbRight and repeats the closing
                        // phrase.
                        if (Questions.Count > 0 && QuestionIndex != Questions.Count - 1)
                        { Speech.Speak("答对了!" + Questions[++QuestionIndex].QuestionRead); Answer = ""; }
                        else
                        {
                            Speech.SpeakAsync("答对了!全部完成了!");
                        }
                    }
                    else
                    {
                        // Answer and the index stay unchanged. The current question is repeated
                        // through Speak, so nothing is said while the synthesizer is busy.
                        NumbWrong++; Speak("答错了!" + Questions[QuestionIndex].QuestionRead);
                    }
                }
            }, () => Speech.State == SynthesizerState.Ready
        );




    }
}
