using System;
using System.Collections.Generic;
using System.Linq;

namespace HapplyHapplyLearn
{
    /// <summary>
    /// A lesson the user typed, one item a line. Each non-empty line is a question whose shown
    /// text, read text and answer are that line.
    /// </summary>
    public class Lesson
    {
        public string Text { get; set; } = "";

        public List<Question> Questions => Text
            .Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries)
            .Select(line => new Question { QuestionShow = line, QuestionRead = line, AnswerShow = line, AnswerRead = line })
            .ToList();
    }
}
