/*
 * Start turns the typed lesson into a fresh view model for the lesson panel.
 */
using HapplyHapplyLearn.ViewModels;
using System.Windows;

namespace HapplyHapplyLearn
{
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
        }

        //开始：用输入的课文新建一课
        private void Start_Click(object sender, RoutedEventArgs e)
        {
            var lesson = new Lesson { Text = LessonText.Text };
            // Each Questions read builds a new list, so this one ignores later Text edits.
            LessonPanel.DataContext = new CustomTextLessonModel { Lesson = lesson, Questions = lesson.Questions };
        }
    }
}
