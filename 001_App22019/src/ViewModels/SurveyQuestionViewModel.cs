/*
 * Represents one survey question whose answer is saved as soon as it is tapped. The constructor
 * that takes the parent SurveyViewModel wires AnswerCommand to SaveSurvey. SaveSurvey records the
 * answer, swaps the thumb icons, copies the answer into the parent's question with the same
 * number, and sends the whole survey through SurveyFactory.UpdateSurvey.
 */
using System;
using System.Linq;
using App2_2019.Models;
using App2_2019.Services;
using Xamarin.Forms;

namespace App2_2019.ViewModels
{
    public class SurveyQuestionViewModel : NotifyPropertyChanged
    {
        public SurveyQuestionViewModel()
        {

        }

        private SurveyViewModel Survey;

        private string thumbUpIcon;
        private string thumbDownIcon;

        public SurveyQuestionViewModel(SurveyViewModel survey)
        {
            Survey = survey;
            AnswerCommand = new Command<string>(SaveSurvey);
            ThumbUpIcon = "ThumbUp.png";
            ThumbDownIcon = "ThumbDown.png";
        }

        public string ThumbUpIcon
        {
            get { return thumbUpIcon; }
            set
            {
                thumbUpIcon = value;
                OnPropertyChanged(nameof(ThumbUpIcon));
            }
        }

        public string ThumbDownIcon
        {
            get { return thumbDownIcon; }
            set
            {
                thumbDownIcon = value;
                OnPropertyChanged(nameof(ThumbDownIcon));
            }
        }

        /// <summary>
        /// The command parameter is parsed as an integer: 1 highlights thumbs up, 2 highlights
        /// thumbs down, and any other number is stored without changing the icons. The question is
        /// marked answered in every case.
        /// </summary>
        public async void SaveSurvey(string parameter)
        {
            Answer = int.Parse(parameter);
            if (Answer == 1)
            {
                ThumbUpIcon = "ThumbUpTapped.png";
                ThumbDownIcon = "ThumbDown.png";
            }
            else if (Answer == 2)
            {
                ThumbUpIcon = "ThumbUp.png";
                ThumbDownIcon = "ThumbDownTapped.png";
            }

            IsAnswered = true;

            try
            {
                // Finds the parent's entry by QuestionNumber, so the answer lands on whichever
                // question has this number. Because every tap sends the parent's GetSurvey result,
                // partly answered surveys are sent with status 1.
                Survey.SurveyQuestions.Where(x => x.QuestionNumber == this.QuestionNumber).FirstOrDefault().Answer = this.Answer;
                Survey.SurveyQuestions.Where(x => x.QuestionNumber == this.QuestionNumber).FirstOrDefault().IsAnswered = this.IsAnswered;

                await SurveyFactory.UpdateSurvey(Survey.GetSurvey());
            }
            catch(Exception ex)
            {
                await App.HandleConnectionException(ex);
            }
        }

        public int QuestionNumber { get; set; }
        public int SurveyId { get; set; }
        public string QuestionDescription { get; set; }
        public int Answer { get; set; }
        public bool IsAnswered { get; set; }
        public string Icon { get; set; }
        public Command AnswerCommand { get; set; }
    }

}
