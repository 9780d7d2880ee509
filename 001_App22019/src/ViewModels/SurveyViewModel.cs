/*
 * Holds a survey shown in a modal page, its questions, and commands to skip or send it. Send
 * requires at least one answered question and posts the survey through SurveyFactory.UpdateSurvey.
 * It then replaces the survey modal with a confirmation modal built from the returned URL and
 * HTML. GetSurvey turns the view model and its questions into the Survey model, and
 * SurveyQuestionViewModel also calls it each time an answer is saved.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using App2_2019.Models;
using App2_2019.Resources;
using App2_2019.Services;
using App2_2019.Views;
using Xamarin.Forms;

namespace App2_2019.ViewModels
{
    public class SurveyViewModel : BaseViewModel
    {
        public SurveyViewModel()
        {
            SkipCommand = new Command(Skip);
            SendCommand = new Command(Send);
        }

        /// <summary>
        /// Pops the survey modal without awaiting it and without sending any answers.
        /// </summary>
        private void Skip()
        {
            App.Navigation.PopModalAsync();
        }

        private bool isLoading;

        private async void Send()
        {
            try
            {
                // IsLoading stops a second tap from sending twice while a request is pending. It
                // is cleared again on success and on error; a survey with no answered question
                // only shows a warning and never sets it.
                if(IsLoading) { return; }

                if(SurveyQuestions.Any(x => x.IsAnswered))
                {
                    IsLoading = true;
                    var confirmation = await SurveyFactory.UpdateSurvey(GetSurvey());

                    var confirmationModel = new SurveyConfirmationViewModel
                    {
                        Url = confirmation.Url,
                        Html = confirmation.Html,
                    };

                    // The survey modal is popped before the confirmation modal is pushed, so the
                    // confirmation replaces it instead of stacking on top.
                    await App.Navigation.PopModalAsync();

                    await App.Navigation.PushModalAsync(new SurveyConfirmationPage
                    {
                        BindingContext = confirmationModel
                    });

                    IsLoading = false;
                }
                else
                {
                    await App.DisplayAlert("Advertencia", "Debes responder al menos una pregunta para poder Enviar", "Ok");
                }

            }
            catch(Exception ex)
            {
                IsLoading = false;
                await App.HandleConnectionException(ex);
            }
            
        }

        public bool IsLoading
        {
            get { return isLoading; }
            set
            {
                isLoading = value;
                OnPropertyChanged(nameof(IsLoading));
            }
        }

        public int SurveyId { get; set; }
        /// <summary>
        /// Built from the current user info on each read.
        /// </summary>
        public String UserName { get { return App.Instance.UserInfo.FirstName + " " + App.Instance.UserInfo.LastName; } }
        public DateTime CreatedDate { get; set; }
        public int Status { get; set; }
        public String Commentary { get; set; }
        public int CustomerId { get; set; }
        public ObservableCollection<SurveyQuestionViewModel> SurveyQuestions { get; set; }

        public Command SkipCommand { get; }
        public Command SendCommand { get; }

        /// <summary>
        /// Status is 1 while any question is unanswered and 2 otherwise, so an empty question list
        /// also gives 2. Each question is copied into a new SurveyQuestion.
        /// </summary>
        public Survey GetSurvey()
        {
            var survey = new Survey
            {
                Commentary = this.Commentary,
                CreatedDate = this.CreatedDate,
                CustomerId = this.CustomerId,
                Status = SurveyQuestions.Any(x => !x.IsAnswered) ? 1 : 2,
                SurveyId = this.SurveyId,
                Title = this.Title,
            };

            var questions = new System.Collections.Generic.List<SurveyQuestion>();

            foreach(var question in SurveyQuestions)
            {
                questions.Add(
                    new SurveyQuestion
                    {
                        SurveyId = question.SurveyId,
                        Answer = question.Answer,
                        IsAnswered = question.IsAnswered,
                        QuestionDescription = question.QuestionDescription,
                        QuestionNumber = question.QuestionNumber,
                    }
                );
            }
            survey.SurveyQuestions = questions;

            return survey;
        }
    }
}
