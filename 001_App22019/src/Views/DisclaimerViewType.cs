// Kinds of notice a DisclaimerView shows.
namespace App2_2019.Views
{
    public enum DisclaimerViewType
    {
        Suggestion
    }
}
