// Stands in for the alert, action sheet and prompt dialogs that the Forms Android platform shows: it keeps them pending until the host answers.
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms.Platform.Android
{
    public sealed class Dialog
    {
        Action<string> answer;

        public string Title { get; private set; }

        public string Message { get; private set; }

        // The buttons in the order the dialog shows them.
        public IReadOnlyList<string> Buttons { get; private set; }

        // A prompt takes the typed line as its text.
        public bool TakesText { get; private set; }

        public string Placeholder { get; private set; }

        // Answers with a button's text or number (or, for a prompt, the text); "back" dismisses it.
        // Returns false when the line answers nothing.
        public bool Answer(string line)
        {
            line = (line ?? "").Trim();
            string button = null;
            if (int.TryParse(line, out int number) && number >= 1 && number <= Buttons.Count && !TakesText)
            {
                button = Buttons[number - 1];
            }
            else
            {
                button = Buttons.FirstOrDefault(b => string.Equals(b, line, StringComparison.OrdinalIgnoreCase));
            }
            if (button == null && !TakesText && line != "back")
            {
                return false;
            }
            Dialogs.Remove(this);
            answer(button ?? (line == "back" ? null : line));
            return true;
        }

        internal static Dialog Alert(AlertArguments arguments)
        {
            return new Dialog
            {
                Title = arguments.Title,
                Message = arguments.Message,
                Buttons = new[] { arguments.Accept, arguments.Cancel }.Where(b => b != null).ToList(),
                answer = button => arguments.SetResult(button != null && button == arguments.Accept)
            };
        }

        internal static Dialog ActionSheet(ActionSheetArguments arguments)
        {
            var buttons = new List<string>();
            if (arguments.Destruction != null)
            {
                buttons.Add(arguments.Destruction);
            }
            buttons.AddRange(arguments.Buttons ?? Enumerable.Empty<string>());
            if (arguments.Cancel != null)
            {
                buttons.Add(arguments.Cancel);
            }
            return new Dialog
            {
                Title = arguments.Title,
                Buttons = buttons,
                answer = button => arguments.SetResult(button)
            };
        }

        internal static Dialog Prompt(PromptArguments arguments)
        {
            return new Dialog
            {
                Title = arguments.Title,
                Message = arguments.Message,
                Buttons = new[] { arguments.Accept, arguments.Cancel }.Where(b => b != null).ToList(),
                TakesText = true,
                Placeholder = arguments.Placeholder,
                answer = text =>
                {
                    if (text == null || text == arguments.Cancel)
                    {
                        arguments.SetResult(null);
                        return;
                    }
                    if (text == arguments.Accept)
                    {
                        text = arguments.InitialValue ?? "";
                    }
                    if (arguments.MaxLength >= 0 && text.Length > arguments.MaxLength)
                    {
                        text = text.Substring(0, arguments.MaxLength);
                    }
                    arguments.SetResult(text);
                }
            };
        }
    }

    public static class Dialogs
    {
        static readonly object subscriber = new object();
        static readonly List<Dialog> pending = new List<Dialog>();

        // The dialogs on screen, the first one on top.
        public static IReadOnlyList<Dialog> Pending
        {
            get
            {
                lock (pending)
                {
                    return pending.ToList();
                }
            }
        }

        internal static void Listen()
        {
            lock (pending)
            {
                pending.Clear();
            }
            MessagingCenter.Unsubscribe<Page, AlertArguments>(subscriber, "Xamarin.SendAlert");
            MessagingCenter.Unsubscribe<Page, ActionSheetArguments>(subscriber, "Xamarin.ShowActionSheet");
            MessagingCenter.Unsubscribe<Page, PromptArguments>(subscriber, "Xamarin.SendPrompt");
            // Where Forms Android shows a native dialog for each message, this stub only queues a
            // Dialog, so the page's awaited task completes only once the host calls Answer.
            MessagingCenter.Subscribe<Page, AlertArguments>(subscriber, "Xamarin.SendAlert", (page, arguments) => Add(Dialog.Alert(arguments)));
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(subscriber, "Xamarin.ShowActionSheet", (page, arguments) => Add(Dialog.ActionSheet(arguments)));
            MessagingCenter.Subscribe<Page, PromptArguments>(subscriber, "Xamarin.SendPrompt", (page, arguments) => Add(Dialog.Prompt(arguments)));
        }

        static void Add(Dialog dialog)
        {
            lock (pending)
            {
                pending.Insert(0, dialog);
            }
        }

        internal static void Remove(Dialog dialog)
        {
            lock (pending)
            {
                pending.Remove(dialog);
            }
        }
    }
}
