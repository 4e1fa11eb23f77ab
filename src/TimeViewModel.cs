/*
 * Runs a clock-reading quiz: NextQuestionCommand picks a random hour and a minute from the enabled
 * minute options, and ShowTime turns that time into hand angles and an HH:mm string, which is then
 * spoken. Can00, Can30, Can15 and Can05 can be combined, while CanAny and those four switch each
 * other off. PracticeMode clears LabelVisibility and also makes Speak silent. Voice, rate and
 * volume settings feed one shared SpeechSynthesizer whose Ready state gates both commands.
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
    class TimeViewModel : ObservableObject
    {
        double _SecondPointer;
        double _MinutePointer;
        double _HourPointer;

        SpeechSynthesizer _Speech = new SpeechSynthesizer();
        int _Rate = -5;
        int _Volume = 80;
        ObservableCollection<InstalledVoice> _Voices = new ObservableCollection<InstalledVoice>();
        int _SelectedVoice = -1;
        string _TimeString = "00:00";
        bool _Can00 = true;
        bool _Can30 = false;
        bool _Can15 = false;
        bool _Can05 = false;
        bool _CanAny = false;

        bool _PracticeMode = false;
        bool _LabelVisibility = true;

        public double SecondPointer { get => _SecondPointer; set => SetProperty(ref _SecondPointer, value); }
        public double MinutePointer { get => _MinutePointer; set => SetProperty(ref _MinutePointer, value); }
        public double HourPointer { get => _HourPointer; set => SetProperty(ref _HourPointer, value); }

        /// <summary>
        /// _Speech is already initialized here. All installed voices are copied, and moving
        /// SelectedVoice from -1 to 0 selects the first one.
        /// </summary>
        public TimeViewModel()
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

        /// <summary>
        /// Values are angles on a 360 dial: 6 per second or minute, and 30 per hour plus 0.5 per
        /// minute so the hour hand moves between numbers. For 3:30 the minute hand gets 180 and the
        /// hour hand 3 × 30 + 30 × 0.5 = 105; hour 12 yields 360 or more, one full turn past 0.
        /// </summary>
        private void ShowTime(DateTime dt)
        {
            SecondPointer = dt.Second * 6;
            MinutePointer = dt.Minute * 6;
            HourPointer = dt.Hour * 30 + dt.Minute * 0.5;
            // "HH:mm" is a 24-hour format. The hours chosen below are 1 to 12, so this shows 01:00
            // to 12:59.
            TimeString = dt.ToString("HH:mm");
        }

        public SpeechSynthesizer Speech { get => _Speech; set => SetProperty(ref _Speech, value); }


        /// <summary>
        /// Rate and Volume copy their values into the synthesizer only when they are set, so the
        /// initial -5 and 80 stay in the fields until then.
        /// </summary>
        public int Rate
        {
            get => _Rate;
            set => SetProperty(ref _Rate, value, () => Speech.Rate = value);
        }


        public int Volume
        {
            get => _Volume;
            set => SetProperty(ref _Volume, value, () => Speech.Volume = value);
        }

        public ObservableCollection<InstalledVoice> Voices
        {
            get => _Voices;
            set => SetProperty(ref _Voices, value);
        }

        public int SelectedVoice
        {
            get => _SelectedVoice; set => SetProperty(ref _SelectedVoice, value, () =>
            {
                Speech.SelectVoice(Voices[value].VoiceInfo.Name);
            });
        }

        /// <summary>
        /// In practice mode nothing is spoken, not even through ReadQuestionCommand.
        /// </summary>
        async private void Speak(string str)
        {
            if(PracticeMode) return; 

            if (Speech.State == SynthesizerState.Ready)
            {
                await Task.Run(() => {
                    Speech.SpeakAsync(str);
                    Speech.SpeakCompleted -= Speech_SpeakCompleted;
                    Speech.SpeakCompleted += Speech_SpeakCompleted;
                });
            }
        }

        /// <summary>
        /// Lets WPF re-query CanExecute once speech ends, re-enabling the Ready-gated commands.
        /// </summary>
        private void Speech_SpeakCompleted(object sender, SpeakCompletedEventArgs e)
        {
            CommandManager.InvalidateRequerySuggested();
        }



        public string TimeString { get => _TimeString; set => SetProperty(ref _TimeString, value); }
        /// <summary>
        /// Turning a single minute option on switches CanAny off; turning it off changes nothing
        /// else.
        /// </summary>
        public bool Can00 { get => _Can00; set => SetProperty(ref _Can00, value,()=> {
            if(value)
            {
                CanAny = false;
            }
        }); }
        public bool Can30 { get => _Can30; set => SetProperty(ref _Can30, value, () => {
            if(value)
            {
                CanAny = false;
            }
        }); }
        public bool Can15 { get => _Can15; set => SetProperty(ref _Can15, value, () =>
        {if(value){ CanAny = false; }
});
        } 
        public bool Can05 { get => _Can05; set => SetProperty(ref _Can05, value, () =>
            { if(value){CanAny = false;}
});
        }

        /// <summary>
        /// Switching CanAny off leaves all five options false, and NextQuestionCommand then returns
        /// without a new time.
        /// </summary>
        public bool CanAny { get => _CanAny; set => SetProperty(ref _CanAny, value, () => {
            if(value)
            {
                Can00 = false;
                Can30 = false;
                Can05 = false;
                Can15 = false;
            }
        }); }


        public bool PracticeMode
        {
            get => _PracticeMode;
            set => SetProperty(ref _PracticeMode, value, () => { 
                if(value)
                {
                    LabelVisibility = false;
                } else
                {
                    LabelVisibility = true;
                } 
            });
        }

        public bool LabelVisibility { get => _LabelVisibility; set => SetProperty(ref _LabelVisibility, value); }

        //朗读命令
        public ICommand ReadQuestionCommand =>
            new RelayCommand(
                () =>
                {
                    Speak(TimeString);
                }, () => Speech.State == SynthesizerState.Ready
            );

        //下一个问题命令
        public ICommand NextQuestionCommand =>
        new RelayCommand(
            () =>
            {
                var rd = new Random((int)Stopwatch.GetTimestamp());
                // The upper bound is exclusive, so the hour is 1 to 12.
                var hour = rd.Next(1,13);
                // Enabled options are concatenated without removing duplicates: Can00 plus Can05
                // gives 13 entries with 0 twice, so minute 0 is drawn with chance 2/13.
                var minutes = new List<int>();
                if (Can00)
                    minutes.Add(00);
                if(Can30)
                    minutes.Add(30);
                if(Can15)
                    minutes.Add(15);
                // This adds 0, 5, ..., 55, twelve values, while Can15 adds only 15.
                if(Can05)
                    for (int i = 0; i < 60; i = i+5)
                    {
                        minutes.Add(i);
                    }
                // Discards everything gathered above and offers all 60 minutes.
                if(CanAny)
                {
                    minutes.Clear();
                    for (int i = 0; i < 60; i++)
                    {
                        minutes.Add(i);
                    }
                }

                // With no minutes chosen there is no time to give, so nothing happens.
                if (minutes.Count == 0)
                    return;
                var rd2 = new Random((int)Stopwatch.GetTimestamp());
                var ind = rd2.Next(0, minutes.Count);
                var minute = minutes[ind];

                // Only hour and minute are used afterwards. Seconds are 0, so SecondPointer
                // becomes 0.
                var date = new DateTime(2019, 1, 1, hour, minute, 0);

                ShowTime(date);

                Speak(TimeString);
            }, () => Speech.State == SynthesizerState.Ready
        );

    }
}
