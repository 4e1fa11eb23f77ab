namespace HapplyHapplyLearn
{
    /// <summary>
    /// One question: the text shown and the text read aloud, and the expected answer as shown and
    /// as read.
    /// </summary>
    public class Question
    {
        public string QuestionShow { get; set; }
        public string QuestionRead { get; set; }
        public string AnswerShow { get; set; }
        public string AnswerRead { get; set; }
    }
}
