// DTO: a customer survey and its answers.
using System;
using System.Collections.Generic;

namespace App2_2019.Models
{
    public class Survey
    {
        public int SurveyId { get; set; }
        public string Title { get; set; }
        public DateTime CreatedDate { get; set; }
        public string Commentary { get; set; }
        public int CustomerId { get; set; }
        /// <summary>
        /// 1 = some question unanswered, 2 = all answered.
        /// </summary>
        public int Status { get; set; }
        public List<SurveyQuestion> SurveyQuestions { get; set; }
    }
}
