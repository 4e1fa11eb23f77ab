/*
 * Drives the number, time and custom-text view models through their commands and properties, then
 * checks question lists, counts, clock hand angles and visibility flags. Spoken is shared by every
 * test and never cleared, so Heard can match text spoken by any test that has already run.
 */
using HapplyHapplyLearn.ViewModels;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Xunit;

namespace HapplyHapplyLearn.Tests
{
    /// <summary>
    /// Presses the view models' commands as the window's buttons do. The speech stand-in writes what it
    /// says to standard output, which these tests read.
    /// </summary>
    public class ViewModelTests
    {
        static readonly StringWriter Spoken = new StringWriter();

        /// <summary>
        /// Runs once before the class is first used, so every test's speech lands in Spoken; it
        /// swaps Console.Out for the whole process.
        /// </summary>
        static ViewModelTests() => Console.SetOut(Spoken);

        // Console.Out wraps Spoken in a writer that locks itself while it writes.
        static bool Heard(string text) => SpinWait.SpinUntil(() => { lock (Console.Out) return Spoken.ToString().Contains(text); }, 5000);

        [Fact]
        public void Numbers_NextAsksFromTheRange_WrongRepeats_RightMovesOn()
        {
            var vm = new NumberViewModel { Numb1 = 40, Numb2 = 41, PracticeMode = true };
            var requeried = new ManualResetEventSlim();
            // CanExecuteChanged subscribes to CommandManager.RequerySuggested, so requeried
            // records any requery raised from here on.
            vm.ReadQuestionCommand.CanExecuteChanged += (s, e) => requeried.Set();
            vm.ReadQuestionCommand.Execute(null);
            vm.CheckAnswerCommand.Execute(null);

            vm.NextQuestionCommand.Execute(null);
            Assert.Equal(100, vm.Questions.Count);
            // Distinct plus the sort means every drawn number is 40 or 41 and both occur.
            Assert.Equal(new[] { "40", "41" }, vm.Questions.Select(q => q.QuestionShow).Distinct().OrderBy(n => n));
            Assert.Equal(0, vm.QuestionIndex);
            Assert.Same(vm.Questions[0], vm.Question);
            // Heard polls for up to five seconds, since speech may finish after Execute returns.
            Assert.True(Heard(vm.Question.QuestionRead));

            // A wrong answer counts once and leaves the same question in place.
            vm.Answer = "?";
            vm.CheckAnswerCommand.Execute(null);
            Assert.Equal(1, vm.NumbWrong);
            Assert.Equal(0, vm.QuestionIndex);
            Assert.True(requeried.Wait(5000), "speech ending must let the buttons ask CanExecute again");

            // A right answer moves to the next question and clears the box.
            vm.Answer = vm.Question.AnswerShow;
            vm.CheckAnswerCommand.Execute(null);
            Assert.Equal(1, vm.NumbRight);
            Assert.Same(vm.Questions[1], vm.Question);
            Assert.Equal("", vm.Answer);
        }

        [Fact]
        public void Time_NextGivesATimeOfTheChosenMinutes_HandsAndLabelAgree()
        {
            var vm = new TimeViewModel { Can00 = false, Can30 = true };
            var hours = new SortedSet<int>();
            for (int i = 0; i < 300; i++)
            {
                vm.NextQuestionCommand.Execute(null);
                // Substring(0, 2) needs a two-digit hour, as in 07:30.
                var hour = int.Parse(vm.TimeString.Substring(0, 2));
                Assert.EndsWith(":30", vm.TimeString);
                hours.Add(hour);
                // The hour hand turns 30 per hour plus 15 for the half hour: 07:30 gives 7 * 30 +
                // 15 = 225, and the minute hand sits at 30 * 6 = 180.
                Assert.Equal(hour * 30 + 15, vm.HourPointer);
                Assert.Equal(180, vm.MinutePointer);
                Assert.Equal(0, vm.SecondPointer);
            }
            // Hours run 1 to 12; 300 draws make missing one very unlikely.
            Assert.Equal(Enumerable.Range(1, 12), hours);

            // Clearing the only chosen minute still yields half past.
            vm.Can30 = false;
            vm.NextQuestionCommand.Execute(null);
            Assert.EndsWith(":30", vm.TimeString);
        }

        [Fact]
        public void CustomText_LinesBecomeQuestions_NextAndCheckWalkThemToTheEnd()
        {
            // Splitting on CR and LF with empty entries removed leaves three questions.
            var lesson = new Lesson { Text = "苹果\r\n\r\n香蕉\n西瓜" };
            var vm = new CustomTextLessonModel { Lesson = lesson, Questions = lesson.Questions };
            Assert.Equal(new[] { "苹果", "香蕉", "西瓜" }, vm.Questions.Select(q => q.QuestionShow));

            vm.NextQuestionCommand.Execute(null);
            Assert.True(Heard("苹果"));
            vm.Answer = "苹果";
            vm.CheckAnswerCommand.Execute(null);
            Assert.Equal("香蕉", vm.Question.QuestionShow);
            Assert.Equal("", vm.Answer);
            vm.NextQuestionCommand.Execute(null);
            vm.Answer = "西瓜";
            vm.CheckAnswerCommand.Execute(null);
            // Skips are 2: the Next onto 苹果 and the Next past 香蕉; a right answer moves on without
            // one.
            Assert.Equal(new[] { 2, 0, 2 }, new[] { vm.NumbRight, vm.NumbWrong, vm.NumbSkip });
            // A right answer on the last question speaks the closing phrase.
            Assert.True(Heard("答对了!全部完成了!"));
        }

        [Fact]
        public void SpeechSettings_ReachTheSynthesizer()
        {
            // Rate and Volume reach Speech, and the voice at SelectedVoice is selected on it.
            var vm = new CustomTextLessonModel { Rate = 3, Volume = 40 };
            Assert.Equal(3, vm.Speech.Rate);
            Assert.Equal(40, vm.Speech.Volume);
            Assert.Equal(vm.Voices[vm.SelectedVoice].VoiceInfo.Name, vm.Speech.Voice?.Name);
        }

        [Fact]
        public void Range_Numb1StaysBelowNumb2()
        {
            var vm = new NumberViewModel();
            // Setting Numb2 below Numb1 leaves the range as (0, 99).
            vm.Numb1 = 99;
            vm.Numb2 = 0;
            Assert.Equal((0, 99), (vm.Numb1, vm.Numb2));
            // Setting Numb2 equal to Numb1 leaves it at 99, so Numb1 stays below.
            vm.Numb1 = 98;
            vm.Numb2 = 98;
            Assert.Equal((98, 99), (vm.Numb1, vm.Numb2));
        }

        [Fact]
        public void CustomText_ReadAndCheckBeforeNextDoNothing_NextStopsOnTheLastQuestion()
        {
            var lesson = new Lesson { Text = "一\n二" };
            var vm = new CustomTextLessonModel { Lesson = lesson, Questions = lesson.Questions };
            vm.ReadQuestionCommand.Execute(null);
            vm.CheckAnswerCommand.Execute(null);
            Assert.Null(vm.Question);
            for (int i = 0; i < 3; i++)
            {
                vm.NextQuestionCommand.Execute(null);
            }
            // A third Next on the last question stays put and adds no skip.
            Assert.Equal("二", vm.Question.QuestionShow);
            Assert.Equal(2, vm.NumbSkip);
        }

        [Fact]
        public void PracticeMode_HidesTheQuestionAndShowsTheAnswerBox_AndBack()
        {
            var numbers = new NumberViewModel { PracticeMode = true };
            var time = new TimeViewModel { PracticeMode = true };
            // Practice mode shows the answer box and check button and hides the question and clock
            // label.
            Assert.Equal((true, false, true, false), (numbers.AnswerVisibility, numbers.QuestionVisibility, numbers.CheckVisibility, time.LabelVisibility));
            numbers.PracticeMode = time.PracticeMode = false;
            Assert.Equal((false, true, false, true), (numbers.AnswerVisibility, numbers.QuestionVisibility, numbers.CheckVisibility, time.LabelVisibility));
        }

        [Fact]
        public void Minutes_AnyExcludesTheOtherChoices()
        {
            // Initializers run in order, so CanAny set last clears the other four.
            var vm = new TimeViewModel { Can30 = true, Can15 = true, Can05 = true, CanAny = true };
            Assert.Equal(new[] { false, false, false, false, true }, new[] { vm.Can00, vm.Can30, vm.Can15, vm.Can05, vm.CanAny });
            // Choosing a specific minute clears CanAny.
            vm.Can15 = true;
            Assert.Equal(new[] { false, false, true, false, false }, new[] { vm.Can00, vm.Can30, vm.Can15, vm.Can05, vm.CanAny });
        }
    }
}
