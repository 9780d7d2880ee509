// Entry behavior that formats the typed text with a mask: each X takes one typed character, other mask characters are put in as they are.
using System.Text;
using Xamarin.Forms;

namespace App2_2019.Helpers
{
    public class MaskedBehavior : Behavior<Entry>
    {
        public static readonly BindableProperty MaskProperty = BindableProperty.Create(nameof(Mask), typeof(string), typeof(MaskedBehavior));

        public string Mask
        {
            get { return (string)GetValue(MaskProperty); }
            set { SetValue(MaskProperty, value); }
        }

        protected override void OnAttachedTo(Entry entry)
        {
            base.OnAttachedTo(entry);
            // A behavior does not inherit the entry's BindingContext, so it follows it here for a
            // bound Mask.
            BindingContext = entry.BindingContext;
            // Keeps the behavior's context in step when the entry's context changes later;
            // OnDetachingFrom removes this handler again.
            entry.BindingContextChanged += OnEntryBindingContextChanged;
            entry.TextChanged += OnEntryTextChanged;
        }

        /// <summary>
        /// Removes both handlers, so the behavior keeps no event links to a detached entry.
        /// </summary>
        protected override void OnDetachingFrom(Entry entry)
        {
            entry.BindingContextChanged -= OnEntryBindingContextChanged;
            entry.TextChanged -= OnEntryTextChanged;
            base.OnDetachingFrom(entry);
        }

        private void OnEntryBindingContextChanged(object sender, System.EventArgs e)
        {
            BindingContext = ((Entry)sender).BindingContext;
        }

        private void OnEntryTextChanged(object sender, TextChangedEventArgs e)
        {
            var entry = (Entry)sender;
            var text = e.NewTextValue;
            // With no mask or empty text the entry is left as typed, so clearing the field is
            // never reformatted.
            if (string.IsNullOrEmpty(Mask) || string.IsNullOrEmpty(text))
            {
                return;
            }

            var masked = new StringBuilder();
            var index = 0;
            // The loop walks the mask, not the text, so the result is never longer than the mask
            // and extra typed characters are dropped. With mask XXX-XXXX, typing 1234 gives 123-4.
            foreach (var maskChar in Mask)
            {
                // Stops when the input runs out, so literals after the last typed character are
                // not added: 123 with XXX-XXXX stays 123.
                if (index >= text.Length)
                {
                    break;
                }
                if (maskChar == 'X')
                {
                    masked.Append(text[index]);
                    index++;
                }
                else
                {
                    masked.Append(maskChar);
                    // A typed character equal to the literal is used up by it. Otherwise the
                    // literal is inserted and that character moves on to the next X.
                    if (text[index] == maskChar)
                    {
                        index++;
                    }
                }
            }

            // Setting Text raises TextChanged again. The comparison ends that loop once the
            // formatted text is stable.
            if (entry.Text != masked.ToString())
            {
                entry.Text = masked.ToString();
            }
        }
    }
}
