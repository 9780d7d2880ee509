// DTO: one survey question and its answer (1 = thumbs up, 2 = thumbs down).
namespace App2_2019.Models
{
    public class SurveyQuestion
    {
        public int SurveyId { get; set; }
        public int QuestionNumber { get; set; }
        public string QuestionDescription { get; set; }
        public int Answer { get; set; }
        public bool IsAnswered { get; set; }
    }
}
