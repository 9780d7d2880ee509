// The phone's screen and fingers in text: prints the page on top as numbered lines and runs the typed commands on the app's main thread.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using AndroidStandIn;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace AndroidHost
{
    /// <summary>
    /// Stands in for the device, its screen and the user's finger. Instead of drawing native views,
    /// it walks the page on top, or the pending dialog, on the app's main thread. It prints each
    /// control as a numbered text line that holds the action a finger would do. It then runs typed
    /// commands against those lines and waits until the app is idle before printing again. Each
    /// render rebuilds the list of lines, so the numbers in a command refer to the last screen
    /// printed.
    /// </summary>
    public sealed class Screen
    {
        static readonly TimeSpan MaxWait = TimeSpan.FromSeconds(30);

        // The views made from item templates, kept per list as a renderer keeps them.
        readonly ConditionalWeakTable<ItemsView, Dictionary<object, View>> rows = new ConditionalWeakTable<ItemsView, Dictionary<object, View>>();
        readonly List<Line> lines = new List<Line>();
        readonly ConditionalWeakTable<VisualElement, object> focusable = new ConditionalWeakTable<VisualElement, object>();
        readonly MainThread main;
        StringBuilder text;
        VisualElement focused;

        // A numbered line and what a finger does on it.
        sealed class Line
        {
            public Element Element;
            public Action Tap;
            public Action<string> Type;
            public Action<string> Pick;
        }

        Screen(MainThread main)
        {
            this.main = main;
        }

        // Launches the app as the phone's launcher does (a push url may come in the launch intent).
        public static Screen Start(string url)
        {
            var screen = new Screen(MainThread.Start());
            // A new start is a new process: no App of an earlier start is alive.
            App2_2019.App.Instance = null;
            screen.main.Invoke(() => Phone.Launch(url));
            screen.WaitIdle();
            screen.Show();
            return screen;
        }

        public string Show()
        {
            return main.Invoke(Render);
        }

        // Runs one typed command, waits until the app is idle and returns what it printed followed by the screen.
        public string Do(string command)
        {
            command = (command ?? "").Trim();
            string said = main.Invoke(() =>
            {
                try
                {
                    return Run(command);
                }
                catch (Exception e)
                {
                    return $"[excepción] {e.GetType().Name}: {e.Message}";
                }
            });
            if (command == "quit")
            {
                main.Stop();
                return said ?? "";
            }
            WaitIdle();
            return (said == null ? "" : said + Environment.NewLine) + Show();
        }

        // The app may also wait on the user: a dialog, the camera or the scanner.
        void WaitIdle()
        {
            main.WaitIdle(MaxWait, () => Dialogs.Pending.Count > 0 || Plugin.Media.MediaDevice.Waiting || ScannerOpen());
        }

        // Read from the host's thread while the main thread is quiet.
        static bool ScannerOpen()
        {
            try
            {
                return TopPage() is ZXing.Net.Mobile.Forms.ZXingScannerPage;
            }
            catch (InvalidOperationException)
            {
                return false;
            }
        }

        static Page TopPage()
        {
            return FormsAppCompatActivity.PagesOnScreen(Application.Current).LastOrDefault();
        }

        #region Commands

        string Run(string command)
        {
            var dialog = Dialogs.Pending.FirstOrDefault();
            if (command == "quit")
            {
                return "(fin)";
            }
            if (dialog != null && dialog.Answer(command))
            {
                return null;
            }
            string[] words = command.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
            string verb = words.Length > 0 ? words[0].ToLowerInvariant() : "";
            if (dialog != null && (verb == "tap" || verb == "type" || verb == "pick"))
            {
                return "(responda al diálogo)";
            }
            string rest = command.Length > verb.Length ? command.Substring(verb.Length).Trim() : "";
            switch (verb)
            {
                case "":
                    return null;
                case "tap":
                    return OnLine(words, line => line.Tap, (line, _) => line.Tap(), "no se puede tocar");
                case "type":
                    return OnLine(words, line => line.Type, (line, value) => line.Type(value), "no admite texto");
                case "pick":
                    return OnLine(words, line => line.Pick, (line, value) => line.Pick(value), "no es una lista");
                case "back":
                    return Back();
                case "scan":
                    if (!(TopPage() is ZXing.Net.Mobile.Forms.ZXingScannerPage scanner))
                    {
                        return "(el escáner no está abierto)";
                    }
                    scanner.Scan(rest);
                    return null;
                case "photo":
                    if (!Plugin.Media.MediaDevice.Waiting)
                    {
                        return "(la cámara no espera una foto)";
                    }
                    Plugin.Media.MediaDevice.HandIn(rest);
                    return null;
                case "push":
                    var parts = rest.Split('|');
                    Phone.Push(parts[0], parts.Length > 1 ? parts[1] : "", parts.Length > 2 ? parts[2] : "");
                    return null;
                case "notifications":
                    return Numbered("Notificaciones", Phone.Notifications());
                case "open":
                    return Listed(words, Phone.Notifications().Count, Phone.Open);
                case "alarms":
                    return Numbered("Alarmas", Phone.Alarms());
                case "fire":
                    return Listed(words, Phone.Alarms().Count, Phone.Fire);
                case "boot":
                    Phone.Boot();
                    return null;
                case "sleep":
                    Phone.Sleep();
                    return null;
                case "resume":
                    Phone.Resume();
                    return null;
                default:
                    return dialog != null ? "(responda al diálogo)" : "(orden desconocida: tap N, type N TEXTO, pick N OPCIÓN, back, scan, photo, push, notifications, open N, alarms, fire N, boot, sleep, resume, quit)";
            }
        }

        static int Number(string[] words)
        {
            return words.Length > 1 && int.TryParse(words[1], out int n) ? n : 0;
        }

        // The device's lists are printed from 1; the phone counts from 0.
        static string Listed(string[] words, int count, Action<int> act)
        {
            int n = Number(words);
            if (n < 1 || n > count)
            {
                return "(no hay número " + (words.Length > 1 ? words[1] : "") + ")";
            }
            act(n - 1);
            return null;
        }

        string OnLine<T>(string[] words, Func<Line, T> can, Action<Line, string> act, string refusal) where T : class
        {
            int n = Number(words);
            if (n < 1 || n > lines.Count)
            {
                return "(no hay línea " + (words.Length > 1 ? words[1] : "") + ")";
            }
            var line = lines[n - 1];
            if (can(line) == null)
            {
                return $"({n} {refusal})";
            }
            if (!IsEnabled(line.Element))
            {
                return $"({n} está desactivado)";
            }
            try
            {
                act(line, words.Length > 2 ? words[2] : "");
            }
            catch (FormatException e)
            {
                return $"({e.Message})";
            }
            return null;
        }

        // Android's back key: the top modal handles it or is closed; otherwise the navigation pops.
        static string Back()
        {
            var app = Application.Current;
            var modal = app?.MainPage?.Navigation.ModalStack.LastOrDefault();
            if (modal != null)
            {
                if (!modal.SendBackButtonPressed())
                {
                    app.MainPage.Navigation.PopModalAsync();
                }
                return null;
            }
            if (app?.MainPage == null || !app.MainPage.SendBackButtonPressed())
            {
                // When nothing handles the back key, this only prints a note; on a device the
                // activity's own back handling then runs and the app leaves the screen.
                return "(no hay a dónde volver)";
            }
            return null;
        }

        static string Numbered<T>(string title, IEnumerable<T> entries)
        {
            var list = new StringBuilder("-- " + title + " --");
            int n = 0;
            foreach (var entry in entries)
            {
                list.Append(Environment.NewLine).Append($"{++n}. {entry}");
            }
            if (n == 0)
            {
                list.Append(Environment.NewLine).Append("(ninguna)");
            }
            return list.ToString();
        }

        #endregion

        #region Rendering

        string Render()
        {
            lines.Clear();
            text = new StringBuilder();
            var dialog = Dialogs.Pending.FirstOrDefault();
            var pages = FormsAppCompatActivity.PagesOnScreen(Application.Current);
            var page = pages.LastOrDefault();
            if (dialog != null)
            {
                Write("** " + (string.IsNullOrEmpty(dialog.Title) ? "Aviso" : dialog.Title) + " **");
                if (!string.IsNullOrEmpty(dialog.Message))
                {
                    Write(dialog.Message);
                }
                if (dialog.TakesText)
                {
                    Write("(escriba el texto" + (string.IsNullOrEmpty(dialog.Placeholder) ? "" : ", p. ej. " + dialog.Placeholder) + ")");
                }
                for (int i = 0; i < dialog.Buttons.Count; i++)
                {
                    Write($"{i + 1}) {dialog.Buttons[i]}");
                }
                return text.ToString();
            }
            if (page == null)
            {
                Write("(pantalla vacía)");
                return text.ToString();
            }
            bool modal = Application.Current.MainPage.Navigation.ModalStack.Contains(pages[0]);
            Write("== " + (string.IsNullOrEmpty(page.Title) ? page.GetType().Name : page.Title) + (modal ? " (modal)" : "") + " ==");
            if (pages.Any(p => p is NavigationPage) && NavigationPage.GetHasNavigationBar(page))
            {
                var titleView = NavigationPage.GetTitleView(page);
                if (titleView != null)
                {
                    Walk(titleView, "");
                }
                foreach (var item in page.ToolbarItems)
                {
                    var menuItem = item;
                    Add(item, "[Menú] " + item.Text, () => ((IMenuItemController)menuItem).Activate());
                }
            }
            if (page is ZXing.Net.Mobile.Forms.ZXingScannerPage)
            {
                Write("(escáner abierto: scan CÓDIGO)");
            }
            if (Plugin.Media.MediaDevice.Waiting)
            {
                Write("(la cámara espera una foto: photo ARCHIVO)");
            }
            if (page is ContentPage content && content.Content != null)
            {
                Walk(content.Content, "");
            }
            if (page.IsBusy)
            {
                Write("(cargando…)");
            }
            return text.ToString();
        }

        void Write(string line)
        {
            text.Append(line).Append(Environment.NewLine);
        }

        void Add(Element element, string caption, Action tap = null, Action<string> type = null, Action<string> pick = null, string indent = "")
        {
            if (element is VisualElement input && (type != null || pick != null))
            {
                Listen(input);
            }
            lines.Add(new Line { Element = element, Tap = tap ?? TapNearest(element), Type = type, Pick = pick });
            string state = IsEnabled(element) ? "" : " (desactivado)";
            Write($"{indent}{lines.Count}. {caption}{state}");
        }

        #region Focus

        // What the input's native view does: Focus() and Unfocus() from the app move the focus.
        void Listen(VisualElement input)
        {
            if (focusable.TryGetValue(input, out _))
            {
                return;
            }
            focusable.Add(input, null);
            input.FocusChangeRequested += (sender, request) =>
            {
                if (request.Focus)
                {
                    Focus(input);
                }
                else if (focused == input)
                {
                    Unfocus();
                }
                request.Result = true;
            };
        }

        // A finger on an input gives it the focus (raising Focused); the one that had it loses it.
        void Focus(VisualElement input)
        {
            if (focused == input && input.IsFocused)
            {
                return;
            }
            Unfocus();
            focused = input;
            ((IElementController)input).SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, true);
        }

        void Unfocus()
        {
            var input = focused;
            focused = null;
            if (input != null && input.IsFocused)
            {
                ((IElementController)input).SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, false);
            }
        }

        // A picker's dialog: it takes the focus while open and gives it up once a choice is made.
        void Choose(VisualElement picker, Action choice)
        {
            Focus(picker);
            choice();
            if (focused == picker)
            {
                Unfocus();
            }
        }

        #endregion

        static bool IsEnabled(Element element)
        {
            for (Element e = element; e != null; e = e.Parent)
            {
                if (e is VisualElement v && !v.IsEnabled || e is MenuItem m && !m.IsEnabled || e is Cell c && !c.IsEnabled)
                {
                    return false;
                }
            }
            return true;
        }

        // A finger on text that does nothing itself lands on what holds it.
        static Action TapNearest(Element element)
        {
            for (Element e = element?.Parent; e != null && !(e is Page); e = e.Parent)
            {
                if (e is View view && Taps(view).Any())
                {
                    return () => SendTaps(view);
                }
            }
            return null;
        }

        static IEnumerable<TapGestureRecognizer> Taps(View view)
        {
            return view.GestureRecognizers.OfType<TapGestureRecognizer>();
        }

        static void SendTaps(View view)
        {
            foreach (var tap in Taps(view).ToList())
            {
                tap.SendTapped(view);
            }
        }

        void Walk(Element element, string indent)
        {
            if (element is VisualElement visual && !visual.IsVisible)
            {
                return;
            }
            if (element is View view && Taps(view).Any())
            {
                string caption = Summary(view);
                if (caption.StartsWith("(") && Taps(view).Select(t => t.CommandParameter).OfType<string>().FirstOrDefault() is string target)
                {
                    caption += " " + target;
                }
                Add(view, "[Toque] " + caption, () => SendTaps(view), indent: indent);
                if (HasControls(view))
                {
                    WalkChildren(view, indent + "   ");
                }
                return;
            }
            switch (element)
            {
                case Label label:
                    string words = label.FormattedText?.ToString() ?? label.Text;
                    if (!string.IsNullOrWhiteSpace(words))
                    {
                        Add(label, words.Trim(), indent: indent);
                    }
                    return;
                case Button button:
                    Add(button, "[Botón] " + button.Text, button.SendClicked, indent: indent);
                    return;
                case ImageButton imageButton:
                    Add(imageButton, "[Botón] " + ImageName(imageButton.Source), imageButton.SendClicked, indent: indent);
                    return;
                case SearchBar search:
                    Add(search, "[Buscar] " + Field(search.Placeholder, search.Text, false), () => Focus(search), value =>
                    {
                        Focus(search);
                        search.Text = value;
                        // Typing here sets the whole text and presses search at once; on a device
                        // the text changes with each keystroke and the search runs only when the
                        // user presses the keyboard's search key.
                        search.OnSearchButtonPressed();
                    }, indent: indent);
                    return;
                case Entry entry:
                    Add(entry, "[Campo] " + Field(entry.Placeholder, entry.Text, entry.IsPassword), () => Focus(entry), value =>
                    {
                        Focus(entry);
                        entry.Text = Limit(value, entry.MaxLength);
                        // Completed is raised after every typed value here; on a device the text
                        // changes key by key and Completed comes only when the user confirms with
                        // the keyboard's return key.
                        entry.SendCompleted();
                    }, indent: indent);
                    return;
                case Editor editor:
                    Add(editor, "[Texto] " + Field(editor.Placeholder, editor.Text, false), () => Focus(editor), value =>
                    {
                        Focus(editor);
                        editor.Text = Limit(value, editor.MaxLength);
                    }, indent: indent);
                    return;
                case Picker picker:
                    Add(picker, "[Lista] " + Field(picker.Title, picker.SelectedIndex >= 0 && picker.SelectedIndex < picker.Items.Count ? picker.Items[picker.SelectedIndex] : "", false)
                        + " (opciones: " + string.Join(" | ", picker.Items) + ")", pick: value => Choose(picker, () => Pick(picker, value)), indent: indent);
                    return;
                case DatePicker date:
                    Add(date, "[Fecha] " + date.Date.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture), pick: value => Choose(date, () => date.Date = ParseDate(value)), indent: indent);
                    return;
                case TimePicker time:
                    Add(time, "[Hora] " + time.Time.ToString(@"hh\:mm", CultureInfo.InvariantCulture), pick: value => Choose(time, () => time.Time = TimeSpan.Parse(value, CultureInfo.InvariantCulture)), indent: indent);
                    return;
                case Switch toggle:
                    Add(toggle, "[Interruptor] " + (toggle.IsToggled ? "sí" : "no"), () => toggle.IsToggled = !toggle.IsToggled, indent: indent);
                    return;
                case CheckBox check:
                    Add(check, "[Casilla] " + (check.IsChecked ? "[x]" : "[ ]"), () => check.IsChecked = !check.IsChecked, indent: indent);
                    return;
                case RadioButton radio:
                    Add(radio, "[Opción] " + (radio.IsChecked ? "(•) " : "( ) ") + radio.Content, () => radio.IsChecked = true, indent: indent);
                    return;
                case Xamarin.Forms.Maps.Map map:
                    foreach (var pin in map.Pins)
                    {
                        Write(indent + $"(mapa) {pin.Label} · {pin.Address} · {pin.Position.Latitude.ToString("0.0000", CultureInfo.InvariantCulture)}, {pin.Position.Longitude.ToString("0.0000", CultureInfo.InvariantCulture)}");
                    }
                    return;
                case WebView web:
                    Write(indent + "(web: " + ((web.Source as UrlWebViewSource)?.Url ?? (web.Source as HtmlWebViewSource)?.Html ?? "contenido") + ")");
                    return;
                case ActivityIndicator indicator:
                    if (indicator.IsRunning)
                    {
                        Write(indent + "(cargando…)");
                    }
                    return;
                case ListView list:
                    WalkList(list, indent);
                    return;
                case ItemsView items:
                    WalkItems(items, indent);
                    return;
                case RefreshView refresh:
                    if (refresh.IsRefreshing)
                    {
                        Write(indent + "(actualizando…)");
                    }
                    else
                    {
                        Add(refresh, "[Actualizar]", () => refresh.IsRefreshing = true, indent: indent);
                    }
                    WalkChildren(refresh, indent);
                    return;
                default:
                    // A view drawn by its own renderer shows the renderer's native button.
                    if (element is View drawn && Platform.GetRenderer(drawn)?.View is global::Android.Widget.Button native)
                    {
                        Add(drawn, "[Botón] " + native.Text, () => native.PerformClick(), indent: indent);
                        return;
                    }
                    WalkChildren(element, indent);
                    return;
            }
        }

        void WalkChildren(Element element, string indent)
        {
            foreach (var child in element.LogicalChildren.ToList())
            {
                Walk(child, indent);
            }
        }

        static string Field(string placeholder, string value, bool password)
        {
            string shown = string.IsNullOrEmpty(value) ? "" : password ? new string('•', value.Length) : value;
            return string.IsNullOrEmpty(placeholder) ? shown : placeholder + ": " + shown;
        }

        static string Limit(string value, int maxLength)
        {
            return maxLength >= 0 && value.Length > maxLength ? value.Substring(0, maxLength) : value;
        }

        static void Pick(Picker picker, string value)
        {
            int index = picker.Items.ToList().FindIndex(i => string.Equals(i?.Trim(), value.Trim(), StringComparison.OrdinalIgnoreCase));
            if (index < 0 && int.TryParse(value, out int n) && n >= 1 && n <= picker.Items.Count)
            {
                index = n - 1;
            }
            if (index < 0)
            {
                throw new FormatException($"'{value}' no está entre las opciones");
            }
            picker.SelectedIndex = index;
        }

        static DateTime ParseDate(string value)
        {
            return DateTime.ParseExact(value.Trim(), new[] { "dd/MM/yyyy", "d/M/yyyy", "yyyy-MM-dd" }, CultureInfo.InvariantCulture, DateTimeStyles.None);
        }

        static string ImageName(ImageSource source)
        {
            switch (source)
            {
                case FileImageSource file:
                    return "(imagen " + file.File + ")";
                case UriImageSource uri:
                    return "(imagen " + uri.Uri?.Segments.LastOrDefault() + ")";
                case FontImageSource font:
                    return "(icono)";
                default:
                    return "(imagen)";
            }
        }

        // The texts a user reads on a touchable area, or the names of its images when it has no text.
        static string Summary(Element element)
        {
            var words = new List<string>();
            var images = new List<string>();
            Collect(element, words, images);
            var all = words.Count > 0 ? words : images;
            return all.Count > 0 ? string.Join(" · ", all) : "(sin texto)";
        }

        static void Collect(Element element, List<string> words, List<string> images)
        {
            if (element is VisualElement visual && !visual.IsVisible)
            {
                return;
            }
            switch (element)
            {
                case Label label:
                    string text = label.FormattedText?.ToString() ?? label.Text;
                    if (!string.IsNullOrWhiteSpace(text))
                    {
                        words.Add(text.Trim());
                    }
                    return;
                case Button button:
                    words.Add(button.Text);
                    return;
                case Image image:
                    images.Add(ImageName(image.Source));
                    return;
                case ImageButton imageButton:
                    images.Add(ImageName(imageButton.Source));
                    return;
                case Entry entry:
                    words.Add(Field(entry.Placeholder, entry.Text, entry.IsPassword));
                    return;
                case ItemsView _:
                    return;
            }
            foreach (var child in element.LogicalChildren)
            {
                Collect(child, words, images);
            }
        }

        // Whether a touchable area holds controls of its own, which then get lines too.
        static bool HasControls(Element element)
        {
            foreach (var child in element.LogicalChildren)
            {
                if (child is VisualElement visual && !visual.IsVisible)
                {
                    continue;
                }
                if (child is Button || child is ImageButton || child is InputView || child is Picker || child is Switch || child is CheckBox
                    || child is DatePicker || child is TimePicker || child is ItemsView || child is ListView
                    || (child is View view && Taps(view).Any()) || HasControls(child))
                {
                    return true;
                }
            }
            return false;
        }

        #endregion

        #region Lists

        void WalkItems(ItemsView items, string indent)
        {
            var source = items.ItemsSource?.Cast<object>().ToList() ?? new List<object>();
            var views = rows.GetValue(items, _ => new Dictionary<object, View>(ReferenceEqualityComparer.Instance));
            if (items is StructuredItemsView structured && structured.Header != null)
            {
                WalkLoose(structured.HeaderTemplate == null ? structured.Header : Row(items, views, structured.Header, structured.HeaderTemplate), indent);
            }
            if (source.Count == 0)
            {
                if (items.EmptyView != null)
                {
                    WalkLoose(items.EmptyView, indent);
                }
            }
            else if (items is CarouselView carousel)
            {
                int position = Math.Max(0, Math.Min(carousel.Position, source.Count - 1));
                WalkRow(items, views, source[position], indent);
                if (source.Count > 1 && carousel.IsSwipeEnabled)
                {
                    Add(carousel, $"[Deslizar] {position + 1} de {source.Count}", () => carousel.Position = (position + 1) % source.Count, indent: indent);
                }
            }
            else if (items is GroupableItemsView groupable && groupable.IsGrouped)
            {
                foreach (var group in source)
                {
                    if (groupable.GroupHeaderTemplate != null)
                    {
                        Walk(Row(items, views, group, groupable.GroupHeaderTemplate), indent);
                    }
                    foreach (var item in (group as IEnumerable)?.Cast<object>() ?? Enumerable.Empty<object>())
                    {
                        WalkRow(items, views, item, indent);
                    }
                }
            }
            else
            {
                // Every item of the source gets a view and is walked, so a long source prints in
                // full; Android's CollectionView creates views only for the rows scrolled into
                // sight.
                foreach (var item in source)
                {
                    WalkRow(items, views, item, indent);
                }
            }
            if (items is StructuredItemsView withFooter && withFooter.Footer != null)
            {
                WalkLoose(withFooter.Footer, indent);
            }
            if (items.RemainingItemsThreshold >= 0 && source.Count > 0)
            {
                // The threshold event is raised on command whenever a threshold is set, whatever
                // its value; on a device it fires only as scrolling comes within
                // RemainingItemsThreshold items of the end.
                Add(items, "[Desplazar] ver más", items.SendRemainingItemsThresholdReached, indent: indent);
            }
            foreach (var gone in views.Keys.Where(k => !source.Contains(k)).ToList())
            {
                items.RemoveLogicalChild(views[gone]);
                views.Remove(gone);
            }
        }

        void WalkLoose(object content, string indent)
        {
            if (content is View view)
            {
                Walk(view, indent);
            }
            else
            {
                Write(indent + content);
            }
        }

        static View Row(ItemsView items, Dictionary<object, View> views, object item, DataTemplate template)
        {
            if (!views.TryGetValue(item, out var view))
            {
                if (template is DataTemplateSelector selector)
                {
                    template = selector.SelectTemplate(item, items);
                }
                object content = template?.CreateContent();
                view = content as View ?? (content as ViewCell)?.View ?? new Label { Text = item?.ToString() };
                view.BindingContext = item;
                items.AddLogicalChild(view);
                views[item] = view;
            }
            return view;
        }

        // A row of a collection: selecting it is its tap, unless its content takes the tap.
        void WalkRow(ItemsView items, Dictionary<object, View> views, object item, string indent)
        {
            var view = Row(items, views, item, items.ItemTemplate);
            if (!(items is SelectableItemsView selectable) || selectable.SelectionMode == SelectionMode.None || Taps(view).Any() || !view.IsVisible)
            {
                Walk(view, indent);
                return;
            }
            bool selected = selectable.SelectionMode == SelectionMode.Single ? Equals(selectable.SelectedItem, item) : selectable.SelectedItems.Contains(item);
            Add(view, "[Fila] " + (selected ? "(elegida) " : "") + Summary(view), () =>
            {
                if (selectable.SelectionMode == SelectionMode.Single)
                {
                    selectable.SelectedItem = item;
                }
                else if (selectable.SelectedItems.Contains(item))
                {
                    selectable.SelectedItems.Remove(item);
                }
                else
                {
                    selectable.SelectedItems.Add(item);
                }
            }, indent: indent);
            if (HasControls(view))
            {
                WalkChildren(view, indent + "   ");
            }
        }

        void WalkList(ListView list, string indent)
        {
            if (list.Header is View header)
            {
                Walk(header, indent);
            }
            if (list.IsPullToRefreshEnabled && list.RefreshAllowed)
            {
                if (list.IsRefreshing)
                {
                    Write(indent + "(actualizando…)");
                }
                else
                {
                    Add(list, "[Actualizar]", list.BeginRefresh, indent: indent);
                }
            }
            var templated = ((ITemplatedItemsView<Cell>)list).TemplatedItems;
            if (list.IsGroupingEnabled)
            {
                for (int g = 0; g < templated.Count; g++)
                {
                    var group = templated.GetGroup(g);
                    if (group.HeaderContent != null)
                    {
                        WalkCell(list, group.HeaderContent, null, indent);
                    }
                    for (int i = 0; i < group.Count; i++)
                    {
                        int groupIndex = g;
                        int index = i;
                        var cell = group[i];
                        WalkCell(list, cell, () => list.NotifyRowTapped(groupIndex, index, cell), indent);
                    }
                }
            }
            else
            {
                // Every cell is walked and printed here, whereas Android's ListView builds views
                // only for the rows on screen.
                for (int i = 0; i < templated.Count; i++)
                {
                    int index = i;
                    var cell = templated[i];
                    WalkCell(list, cell, () => list.NotifyRowTapped(index, cell), indent);
                }
            }
            if (list.Footer is View footer)
            {
                Walk(footer, indent);
            }
        }

        void WalkCell(ListView list, Cell cell, Action tap, string indent)
        {
            switch (cell)
            {
                case ViewCell viewCell when viewCell.View != null:
                    if (!viewCell.View.IsVisible)
                    {
                        return;
                    }
                    if (tap == null || list.SelectionMode == ListViewSelectionMode.None && !viewCell.HasContextActions && Taps(viewCell.View).Any())
                    {
                        Walk(viewCell.View, indent);
                        return;
                    }
                    Add(cell, "[Fila] " + Summary(viewCell.View), tap, indent: indent);
                    if (HasControls(viewCell.View))
                    {
                        WalkChildren(viewCell.View, indent + "   ");
                    }
                    return;
                case TextCell textCell:
                    string caption = textCell.Text + (string.IsNullOrEmpty(textCell.Detail) ? "" : " · " + textCell.Detail);
                    if (tap == null)
                    {
                        Write(indent + caption);
                    }
                    else
                    {
                        Add(cell, "[Fila] " + caption, tap, indent: indent);
                    }
                    return;
                default:
                    if (tap != null)
                    {
                        Add(cell, "[Fila] " + cell.BindingContext, tap, indent: indent);
                    }
                    return;
            }
        }

        #endregion
    }
}
