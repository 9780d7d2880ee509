/*
 * Pairs a display string with a value of any type.
 */
namespace App2_2019.ViewModels
{
    public class SelectItem
    {
        public string Text { get; set; }
        public object Value { get; set; }
    }
}
