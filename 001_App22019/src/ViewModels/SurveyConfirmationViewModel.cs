/*
 * Holds a survey confirmation's URL and HTML, plus a command that pops the top modal page without
 * awaiting it.
 */
using System;
using Xamarin.Forms;

namespace App2_2019.ViewModels
{
    public class SurveyConfirmationViewModel
    {
        public SurveyConfirmationViewModel()
        {
            CloseCommand = new Command(() => { App.Navigation.PopModalAsync(); });
        }
        public String Url { get; set; }
        public String Html { get; set; }
        public Command CloseCommand { get; set; }
    }
}
