// Stand-in for the phone's screen and touch: prints what the phone would show as indented text,
// numbers everything that can be touched, and carries out typed commands.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using Rg.Plugins.Popup.Services;
using SkiaSharp;
using SkiaSharp.Views.Forms;
using Xamarin.Forms;

namespace Xamarin.Forms.Platform.Text
{
    public class Session : IDisposable
    {
        readonly Application app;
        readonly List<(Action<string> Tap, Action<string> Type)> touchables = new List<(Action<string>, Action<string>)>();
        readonly HashSet<Cell> appeared = new HashSet<Cell>();
        readonly ConditionalWeakTable<ItemsView, Dictionary<object, View>> realised = new ConditionalWeakTable<ItemsView, Dictionary<object, View>>();
        Page shown;
        StringBuilder text;

        internal Session(Application app) { this.app = app; }

        public bool Closed { get; private set; }

        /// <summary>Ends the session: the calling thread is no longer the main thread.</summary>
        public void Dispose()
        {
            Closed = true;
            // What the closed app left open goes with it.
            lock (FormsHost.Prompts)
                FormsHost.Prompts.Clear();
            while (PopupNavigation.Instance.PopupStack.Count > 0)
                PopupNavigation.Instance.RemovePageAsync(PopupNavigation.Instance.PopupStack.Last(), false);
            FormsHost.Loop.Detach();
        }

        /// <summary>Runs queued work and timers until the app is quiet.</summary>
        public void Settle()
        {
            var deadline = DateTime.UtcNow.AddSeconds(30);
            FormsHost.Loop.Pump(TimeSpan.FromMilliseconds(300), deadline);
            // The page now shown appears, and what it starts runs too.
            ShownPage();
            FormsHost.Loop.Pump(TimeSpan.FromMilliseconds(300), deadline);
        }

        #region Commands
        /// <summary>
        /// Carries out one command (tap N [X], type N [text], answer TEXT, back, wait SECONDS,
        /// screen, quit) and lets the app settle; returns what went wrong, or null.
        /// </summary>
        public string Execute(string command)
        {
            var parts = (command ?? "").Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0)
                return null;
            string error = null;
            switch (parts[0].ToLowerInvariant())
            {
                case "tap":
                case "type":
                    if (parts.Length < 2 || !int.TryParse(parts[1], out int n) || n < 1 || n > touchables.Count)
                        return "[error] no such number on the screen";
                    lock (FormsHost.Prompts)
                        if (FormsHost.Prompts.Count > 0)
                            return "[error] answer the question first";
                    // type N with no text empties the entry.
                    string argument = parts.Length > 2 ? parts[2] : parts[0] == "type" ? "" : null;
                    var action = parts[0] == "tap" ? touchables[n - 1].Tap : touchables[n - 1].Type;
                    if (action == null)
                        return parts[0] == "type" ? "[error] type N text, where N takes text" : "[error] nothing to tap there";
                    FormsHost.Loop.Post(_ => action(argument), null);
                    break;
                case "answer":
                    Prompt prompt;
                    lock (FormsHost.Prompts)
                    {
                        prompt = FormsHost.Prompts.FirstOrDefault();
                        if (prompt != null)
                            FormsHost.Prompts.RemoveAt(0);
                    }
                    if (prompt == null)
                        return "[error] nothing is asking";
                    string answer = string.Join(" ", parts.Skip(1));
                    FormsHost.Loop.Post(_ => prompt.Answer(answer), null);
                    break;
                case "back":
                    FormsHost.Loop.Post(_ => Back(), null);
                    break;
                case "wait":
                    double seconds = parts.Length > 1 && double.TryParse(parts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out var s) ? s : 1;
                    FormsHost.Loop.Pump(TimeSpan.FromSeconds(seconds), DateTime.UtcNow.AddSeconds(seconds));
                    break;
                case "screen":
                    break;
                case "quit":
                    Closed = true;
                    return null;
                default:
                    error = "[error] commands: tap N [X], type N [text], answer TEXT, back, wait SECONDS, screen, quit";
                    break;
            }
            Settle();
            return error;
        }

        /// <summary>
        /// The hardware back button: the top popup, else the top modal page, else the
        /// navigation; at the first page it leaves the app.
        /// </summary>
        async void Back()
        {
            var popups = PopupNavigation.Instance.PopupStack;
            if (popups.Count > 0)
            {
                if (!popups.Last().SendBackButtonPressed())
                    await PopupNavigation.Instance.RemovePageAsync(popups.Last());
                return;
            }
            var modals = app.MainPage.Navigation.ModalStack;
            if (modals.Count > 0)
            {
                if (!modals.Last().SendBackButtonPressed())
                    await app.MainPage.Navigation.PopModalAsync();
                return;
            }
            if (!app.MainPage.SendBackButtonPressed())
            {
                Console.WriteLine("[closed] the app was left with the back button");
                Closed = true;
            }
        }
        #endregion

        #region Screen
        /// <summary>
        /// The page the phone shows: the top popup, else the top modal page, else the current
        /// page of the main page's navigation.
        /// </summary>
        Page ShownPage()
        {
            var popup = PopupNavigation.Instance.PopupStack.LastOrDefault();
            if (popup != null)
                return Enable(popup);
            var page = Enable(app.MainPage?.Navigation.ModalStack.LastOrDefault() ?? app.MainPage);
            while (true)
            {
                switch (page)
                {
                    case NavigationPage navigation: page = navigation.CurrentPage; break;
                    case FlyoutPage flyout: page = flyout.IsPresented ? flyout.Flyout : flyout.Detail; break;
                    case TabbedPage tabs: page = tabs.CurrentPage; break;
                    default:
                        Enable(page);
                        // The host raises Appearing and Disappearing itself when the page it finds
                        // changes, and never for popup pages; on a device the platform renderers
                        // raise them.
                        if (page != null && page != shown && !(page is Rg.Plugins.Popup.Pages.PopupPage))
                        {
                            shown?.SendDisappearing();
                            shown = page;
                            page.SendAppearing();
                        }
                        return page;
                }
                Enable(page);
            }
        }

        static Page Enable(Page page)
        {
            if (page != null && !page.IsPlatformEnabled)
                page.IsPlatformEnabled = true;
            return page;
        }

        /// <summary>
        /// The screen as text; the numbers in it are what tap and type refer to.
        /// </summary>
        public string Screen()
        {
            touchables.Clear();
            text = new StringBuilder();
            var page = ShownPage();
            if (page == null)
                return "=== (no page) ===\n";
            text.AppendLine($"=== {page.GetType().Name}{(string.IsNullOrEmpty(page.Title) ? "" : " - " + page.Title)} ===");
            Render(page, 1);
            lock (FormsHost.Prompts)
                foreach (var prompt in FormsHost.Prompts)
                    text.AppendLine($"{prompt.Text}  (answer {string.Join(" / ", prompt.Choices)})");
            text.AppendLine("---");
            return text.ToString();
        }

        void Line(int depth, string line) => text.Append(' ', depth * 2).AppendLine(line);

        string Touch(Action<string> tap, Action<string> type = null)
        {
            touchables.Add((tap, type));
            return $"[{touchables.Count}] ";
        }

        /// <summary>Typing focuses the entry; its keyboard's Done completes it and takes the focus away.</summary>
        static void Focus(VisualElement view, bool focused) => view.SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, focused);

        static TapGestureRecognizer Tap(View view) => view.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault();

        void Render(Element element, int depth)
        {
            if (element is VisualElement visual && (!visual.IsVisible || OffScreen(visual)))
                return;
            var tap = element is View tappable ? Tap(tappable) : null;
            string mark = tap == null || !((View)element).IsEnabled ? "" : Touch(_ => tap.SendTapped((View)element));
            switch (element)
            {
                case Label label:
                    // A tappable span (a "Sign up" link inside a sentence) makes the line tappable.
                    var spanTap = label.FormattedText?.Spans.SelectMany(s => s.GestureRecognizers.OfType<TapGestureRecognizer>()).FirstOrDefault();
                    if (mark == "" && spanTap != null && label.IsEnabled)
                        mark = Touch(_ => spanTap.SendTapped(label));
                    string words = label.FormattedText != null ? string.Concat(label.FormattedText.Spans.Select(s => s.Text)) : label.Text;
                    if (!string.IsNullOrWhiteSpace(words) || mark != "")
                        Line(depth, $"{mark}\"{words?.Trim()}\"");
                    return;
                case Button button:
                    Line(depth, $"{(button.IsEnabled ? Touch(_ => button.SendClicked()) : "")}Button \"{button.Text}\"{Source(button.ImageSource)}");
                    return;
                case Entry entry:
                    // The whole text is set in one change, so TextChanged fires once for the entry
                    // rather than once per keystroke as on a device.
                    Line(depth, $"{Touch(_ => entry.Focus(), t => { Focus(entry, true); entry.Text = t; entry.SendCompleted(); Focus(entry, false); })}Entry ({entry.Placeholder}): {(entry.IsPassword ? new string('*', entry.Text?.Length ?? 0) : entry.Text)}");
                    return;
                case Editor editor:
                    // Completed fires straight after the text is set, and focus never changes; on
                    // a device an editor completes when it loses focus.
                    Line(depth, $"{Touch(_ => editor.Focus(), t => { editor.Text = t; editor.SendCompleted(); })}Editor ({editor.Placeholder}): {editor.Text}");
                    return;
                case SearchBar search:
                    // Text and the search press come in one step; on a device SearchButtonPressed
                    // comes only from the keyboard's search key.
                    Line(depth, $"{Touch(_ => search.Focus(), t => { search.Text = t; search.OnSearchButtonPressed(); })}Search ({search.Placeholder}): {search.Text}");
                    return;
                case Switch toggle:
                    Line(depth, $"{Touch(_ => toggle.IsToggled = !toggle.IsToggled)}Switch {(toggle.IsToggled ? "on" : "off")}");
                    return;
                case CheckBox check:
                    Line(depth, $"{Touch(_ => check.IsChecked = !check.IsChecked)}CheckBox [{(check.IsChecked ? "x" : " ")}]");
                    return;
                case Picker picker:
                    var choices = picker.Items.ToList();
                    Line(depth, $"{Touch(null, t => picker.SelectedIndex = choices.FindIndex(c => string.Equals(c, t, StringComparison.OrdinalIgnoreCase)))}Picker ({picker.Title}): {(picker.SelectedIndex >= 0 ? choices[picker.SelectedIndex] : "")}  choices: {string.Join(" | ", choices)}");
                    return;
                case Image image:
                    Line(depth, $"{mark}Image{Source(image.Source)}");
                    return;
                case ActivityIndicator busy:
                    if (busy.IsRunning)
                        Line(depth, "(busy)");
                    return;
                case WebView web:
                    Line(depth, $"WebView {(web.Source as UrlWebViewSource)?.Url ?? (web.Source as HtmlWebViewSource)?.Html}");
                    return;
                case SKCanvasView canvas:
                    string value = ValueOf(canvas);
                    Line(depth, $"{(canvas.EnableTouchEvents ? Touch(a => Canvas(canvas, a)) : mark)}{canvas.GetType().Name}{value}");
                    return;
                case GoogleMaps.Map google:
                    Line(depth, $"{mark}Map: {string.Join(", ", google.Pins.Select(p => Pin(p.Label, p.Position.Latitude, p.Position.Longitude)))}; route of {google.Polylines.Sum(l => l.Positions.Count)} points");
                    return;
                case Maps.Map map:
                    Line(depth, $"{mark}Map: {string.Join(", ", map.Pins.Select(p => Pin(p.Label, p.Position.Latitude, p.Position.Longitude)))}");
                    return;
                case ListView list:
                    if (mark != "")
                        Line(depth++, mark + "(list)");
                    RenderList(list, depth);
                    return;
                case ItemsView items:
                    if (mark != "")
                        Line(depth++, mark + "(list)");
                    RenderItems(items, depth);
                    return;
            }
            if (element is View view && ValueOf(view) is string shownValue && shownValue != "")
            {
                Line(depth, $"{mark}{view.GetType().Name}{shownValue}");
                return;
            }
            if (mark != "")
                Line(depth++, $"{mark}({element.GetType().Name})");
            foreach (var child in Children(element))
                Render(child, depth);
        }

        static string Pin(string label, double latitude, double longitude) =>
            string.Format(CultureInfo.InvariantCulture, "{0} at {1:0.#####},{2:0.#####}", label, latitude, longitude);

        /// <summary>Moved out of sight (TranslateTo by a screen's width or more).</summary>
        static bool OffScreen(VisualElement visual) =>
            Math.Abs(visual.TranslationX) >= Device.Info.ScaledScreenSize.Width || Math.Abs(visual.TranslationY) >= Device.Info.ScaledScreenSize.Height;

        static IEnumerable<Element> Children(Element element)
        {
            switch (element)
            {
                case ContentPage page: return new Element[] { page.Content };
                case ScrollView scroll: return new Element[] { scroll.Content };
                case ContentView content: return new Element[] { content.Content };
                case Layout<View> layout: return layout.Children;
                default: return Enumerable.Empty<Element>();
            }
        }

        static string Source(ImageSource source)
        {
            switch (source)
            {
                case FileImageSource file: return $" {file.File}";
                case UriImageSource uri: return $" {uri.Uri}";
                case null: return "";
                default: return " (image)";
            }
        }

        static string ValueOf(View view)
        {
            var property = view.GetType().GetProperty("Value");
            var value = property?.GetValue(view);
            return value == null ? "" : " " + Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        /// <summary>A touch at X (0 to 1 across the canvas), half way down.</summary>
        static void Canvas(SKCanvasView canvas, string argument)
        {
            double x = double.TryParse(argument, NumberStyles.Float, CultureInfo.InvariantCulture, out var v) ? v : 0.5;
            var size = canvas.CanvasSize;
            canvas.SendTouch(new SKPoint((float)(x * size.Width), size.Height / 2));
        }

        void RenderList(ListView list, int depth)
        {
            if (list.Header is View header)
                Render(header, depth);
            var templated = list.TemplatedItems;
            if (list.IsGroupingEnabled)
            {
                int g = 0;
                foreach (var group in list.ItemsSource?.Cast<object>() ?? Enumerable.Empty<object>())
                {
                    var cells = ((ITemplatedItemsList<Cell>)templated).GetGroup(g);
                    if (cells.HeaderContent != null)
                        RenderCell(list, cells.HeaderContent, depth, null);
                    for (int i = 0; i < cells.Count; i++)
                    {
                        int groupIndex = g, index = i;
                        var cell = cells[i];
                        RenderCell(list, cell, depth, () => list.NotifyRowTapped(groupIndex, index, cell));
                    }
                    g++;
                }
            }
            else
            {
                for (int i = 0; i < templated.Count; i++)
                {
                    int index = i;
                    var cell = templated[i];
                    RenderCell(list, cell, depth, () => list.NotifyRowTapped(index, cell));
                }
            }
            if (list.Footer is View footer)
                Render(footer, depth);
        }

        void RenderCell(ListView list, Cell cell, int depth, Action tapped)
        {
            Line(depth, (tapped == null ? "" : Touch(_ => tapped())) + "row");
            switch (cell)
            {
                case ViewCell viewCell: Render(viewCell.View, depth + 1); break;
                case TextCell textCell: Line(depth + 1, $"\"{textCell.Text}\" {textCell.Detail}"); break;
            }
            // ItemAppearing is posted once per cell for the whole session, for every row whether
            // or not it would fit on the screen. On a device it fires as rows scroll into view,
            // and again when they come back.
            if (appeared.Add(cell))
                FormsHost.Loop.Post(_ => list.SendCellAppearing(cell), null);
        }

        void RenderItems(ItemsView items, int depth)
        {
            var structured = items as StructuredItemsView;
            if (structured != null)
                RenderPart(items, "header", structured.Header, structured.HeaderTemplate, depth);
            RenderRows(items, depth);
            if (structured != null)
                RenderPart(items, "footer", structured.Footer, structured.FooterTemplate, depth);
        }

        /// <summary>A list's header or footer: a view, or content made by its template.</summary>
        void RenderPart(ItemsView items, string key, object content, DataTemplate template, int depth)
        {
            if (content == null && template == null)
                return;
            var views = realised.GetValue(items, _ => new Dictionary<object, View>());
            if (!views.TryGetValue(key, out var view))
            {
                view = content as View ?? template?.CreateContent() as View;
                if (view == null)
                    return;
                if (!(content is View))
                    view.BindingContext = content;
                view.Parent = items;
                views[key] = view;
            }
            Render(view, depth);
        }

        void RenderRows(ItemsView items, int depth)
        {
            var source = items.ItemsSource?.Cast<object>().ToList() ?? new List<object>();
            if (source.Count == 0)
            {
                if (items.EmptyView is View empty)
                    Render(empty, depth);
                else if (items.EmptyView != null)
                    Line(depth, $"\"{items.EmptyView}\"");
                return;
            }
            var views = realised.GetValue(items, _ => new Dictionary<object, View>());
            foreach (var item in source)
            {
                // Every item gets a view that is kept and keyed by the item, so nothing is
                // virtualised or recycled as on a device. Items that compare equal share one view.
                if (!views.TryGetValue(item, out var view))
                {
                    var template = items.ItemTemplate is DataTemplateSelector selector ? selector.SelectTemplate(item, items) : items.ItemTemplate;
                    view = template?.CreateContent() as View ?? new Label { Text = item?.ToString() };
                    view.BindingContext = item;
                    view.Parent = items;
                    views[item] = view;
                }
                var selectable = items as SelectableItemsView;
                // Every selection mode acts as single selection: a tap sets SelectedItem, whereas
                // a device in Multiple mode adds the item to SelectedItems.
                string mark = selectable != null && selectable.SelectionMode != SelectionMode.None ? Touch(_ => selectable.SelectedItem = item) : "";
                Line(depth, mark + "item" + (items is CarouselView carousel && carousel.Position == source.IndexOf(item) ? " (current)" : ""));
                Render(view, depth + 1);
            }
        }
        #endregion
    }
}
