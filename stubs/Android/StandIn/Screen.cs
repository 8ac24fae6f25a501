// The phone's text screen: prints the page shown (title, tabs, toolbar, labels, entries, buttons,
// switches, list items, the address of a web view, then any popup and dialog over it) whenever it
// changes, and passing notices (toasts, sounds) as "~ text". It takes typed lines:
//   tap <x:Name or text>     taps a button, tappable label, list item, tab, toolbar item, switch or dialog choice
//   type <x:Name> <text>     sets the text of an entry, editor or search bar (or picks a picker item)
//   back                     the back key
//   quit                     ends the app
// A line is read once the screen has settled; a tap whose target is not shown yet is retried for
// a few seconds.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using Android.OS;
using Xamarin.Forms;
using XLabel = Xamarin.Forms.Label;

namespace Android.StandIn
{
    /// <summary>Something shown over the page: a dialog with a title, message, text fields, items and buttons.</summary>
    public sealed class Overlay
    {
        public sealed class Choice
        {
            public Choice(string text, Action tapped)
            {
                Text = text;
                Tapped = tapped;
            }

            public string Text { get; }
            public Action Tapped { get; }
        }

        public string Kind { get; set; } = "dialog";
        public string Title { get; set; }
        public string Message { get; set; }
        public IList<Android.Widget.EditText> Entries { get; } = new List<Android.Widget.EditText>();
        public IList<Choice> Items { get; } = new List<Choice>();
        public IList<Choice> Buttons { get; } = new List<Choice>();
        /// <summary>Whether the back key closes it (running Cancel).</summary>
        public bool Cancelable { get; set; } = true;
        public Action Cancel { get; set; }
    }

    public sealed class Screen
    {
        const int RefreshMillis = 150;
        const int SettleMillis = 400;
        const int RetryMillis = 5000;

        readonly TextReader input;
        readonly TextWriter output;
        readonly List<Overlay> overlays = new List<Overlay>();
        readonly List<Tuple<Page, Action>> popups = new List<Tuple<Page, Action>>();
        readonly ConditionalWeakTable<object, View> itemViews = new ConditionalWeakTable<object, View>();
        List<Page> shownPages = new List<Page>();
        Page laidOut;
        Handler main;
        Android.App.Activity activity;
        Thread reader;
        string last = "";
        long lastChange;
        volatile bool stopped;

        internal Screen(TextReader input, TextWriter output)
        {
            this.input = input;
            this.output = output;
        }

        /// <summary>Shows a dialog over the page, until removed.</summary>
        public void Show(Overlay overlay)
        {
            lock (overlays) overlays.Add(overlay);
        }

        public void Remove(Overlay overlay)
        {
            lock (overlays) overlays.Remove(overlay);
        }

        /// <summary>Shows a popup page over the page; the back key runs onBack while it is on top.</summary>
        public void ShowPopup(Page page, Action onBack)
        {
            lock (popups) popups.Add(Tuple.Create(page, onBack));
        }

        public void RemovePopup(Page page)
        {
            lock (popups) popups.RemoveAll(p => p.Item1 == page);
        }

        public IReadOnlyList<Page> Popups
        {
            get { lock (popups) return popups.Select(p => p.Item1).ToList(); }
        }

        internal void Notice(string text) => Write("~ " + text);

        void Write(string text)
        {
            lock (output)
            {
                output.WriteLine(text);
                output.Flush();
            }
        }

        internal void Start(Android.App.Activity activity)
        {
            this.activity = activity;
            main = new Handler(Looper.MainLooper);
            Tick();
            reader = new Thread(ReadLines) { Name = "screen input", IsBackground = true };
            reader.Start();
        }

        internal void Stop() => stopped = true;

        void Tick()
        {
            if (stopped)
                return;
            Refresh();
            main.PostDelayed(Tick, RefreshMillis);
        }

        /// <summary>Sends appearing/disappearing to pages that came or went, and prints the screen if it changed.</summary>
        void Refresh()
        {
            var app = Xamarin.Forms.Application.Current;
            var now = Shown(app);
            foreach (var page in now)
                Render(page);
            foreach (var gone in shownPages.Where(p => !now.Contains(p)).Reverse())
                gone.SendDisappearing();
            foreach (var come in now.Where(p => !shownPages.Contains(p)))
                come.SendAppearing();
            shownPages = now;
            var root = Root(app);
            if (root != null && root != laidOut)
            {
                laidOut = root;
                var m = Android.Content.Res.Resources.System.DisplayMetrics;
                root.Layout(new Rectangle(0, 0, m.WidthPixels / m.Density, m.HeightPixels / m.Density));
            }
            string text = Render(app);
            if (text != last)
            {
                last = text;
                lastChange = Environment.TickCount;
                Write(text);
            }
        }

        /// <summary>Shows an element on the platform, as its renderer would.</summary>
        static void Render(Element e)
        {
            // Only the IsPlatformEnabled flag is set here, and no native Android view is created.
            // A Xamarin.Forms Android renderer does create one.
            if (e is VisualElement ve && !ve.IsPlatformEnabled)
                ve.IsPlatformEnabled = true;
            foreach (var c in ((IElementController)e).LogicalChildren)
                Render(c);
        }

        static Page Root(Xamarin.Forms.Application app)
        {
            if (app?.MainPage == null)
                return null;
            var modals = app.MainPage.Navigation.ModalStack;
            return modals.Count > 0 ? modals[modals.Count - 1] : app.MainPage;
        }

        List<Page> Shown(Xamarin.Forms.Application app)
        {
            var list = new List<Page>();
            for (Page p = Root(app); p != null; p = Child(p))
                list.Add(p);
            list.AddRange(Popups);
            return list;
        }

        static Page Child(Page p)
        {
            switch (p)
            {
                case NavigationPage n: return n.CurrentPage;
                case TabbedPage t: return t.CurrentPage;
                case CarouselPage c: return c.CurrentPage;
                case FlyoutPage f: return f.Detail;
                default: return null;
            }
        }

        // ---- drawing ----

        string Render(Xamarin.Forms.Application app)
        {
            var sb = new StringBuilder();
            var root = Root(app);
            if (root == null)
            {
                sb.Append("=== (blank) ===");
            }
            else
            {
                var chain = new List<Page>();
                for (Page p = root; p != null; p = Child(p))
                    chain.Add(p);
                var leaf = chain[chain.Count - 1];
                var nav = chain.OfType<NavigationPage>().LastOrDefault();
                bool canGoBack = nav != null && nav.Navigation.NavigationStack.Count > 1;
                sb.Append("=== ").Append(canGoBack ? "< " : "").Append(leaf.Title ?? "").Append(" ===");
                foreach (var tabs in chain.OfType<TabbedPage>())
                    sb.Append("\n  tabs: ").Append(string.Join(" | ", tabs.Children.Select(c => c == tabs.CurrentPage ? "[" + c.Title + "]" : c.Title)));
                var toolbar = chain.SelectMany(p => p.ToolbarItems).Where(t => t.IsEnabled).Select(t => "(" + (t.Text ?? t.IconImageSource?.ToString() ?? "item") + ")").ToList();
                if (toolbar.Count > 0)
                    sb.Append("\n  toolbar: ").Append(string.Join(" ", toolbar));
                Draw(leaf, sb);
            }
            foreach (var popup in Popups)
            {
                sb.Append("\n--- popup").Append(string.IsNullOrEmpty(popup.Title) ? "" : ": " + popup.Title).Append(" ---");
                Draw(popup, sb);
            }
            Overlay[] shown;
            lock (overlays) shown = overlays.ToArray();
            foreach (var o in shown)
            {
                sb.Append("\n--- ").Append(o.Kind).Append(string.IsNullOrEmpty(o.Title) ? "" : ": " + o.Title).Append(" ---");
                if (!string.IsNullOrEmpty(o.Message))
                    sb.Append("\n  ").Append(o.Message.Replace("\n", "\n  "));
                foreach (var e in o.Entries)
                    sb.Append("\n  [").Append(e.Hint ?? "text").Append(": ").Append(e.Text).Append("]");
                foreach (var i in o.Items)
                    sb.Append("\n  - ").Append(i.Text);
                if (o.Buttons.Count > 0)
                    sb.Append("\n  ").Append(string.Join(" ", o.Buttons.Select(b => "(" + b.Text + ")")));
            }
            return sb.ToString();
        }

        void Draw(Element e, StringBuilder sb)
        {
            if (e is VisualElement ve && !ve.IsVisible)
                return;
            string line = Line(e);
            if (line != null)
                sb.Append("\n  ").Append(line.Replace("\n", "\n  "));
            if (e is ListView lv)
            {
                foreach (var item in ListItems(lv))
                    sb.Append("\n    ").Append(item.Item1 ? "# " : "- ").Append(item.Item2);
                return;
            }
            if (e is ItemsView iv)
            {
                foreach (var item in Items(iv.ItemsSource))
                    sb.Append("\n    - ").Append(ItemText(iv, item));
                return;
            }
            if (e is Page && !(e is ContentPage))
                return;
            foreach (var child in ((IElementController)e).LogicalChildren)
                Draw(child, sb);
        }

        static string Name(Element e) => string.IsNullOrEmpty(e.StyleId) ? null : e.StyleId;

        static bool Tappable(View v) => v.GestureRecognizers.OfType<TapGestureRecognizer>().Any();

        static string LabelText(XLabel l) => l.FormattedText != null ? string.Concat(l.FormattedText.Spans.Select(s => s.Text)) : l.Text;

        string Line(Element e)
        {
            switch (e)
            {
                case XLabel l:
                    string t = LabelText(l);
                    if (string.IsNullOrEmpty(t))
                        return null;
                    return Tappable(l) || (l.FormattedText?.Spans.Any(s => s.GestureRecognizers.Count > 0) ?? false) ? "<" + t + ">" : t;
                case Entry en:
                    return "[" + (Name(en) ?? "entry") + ": " + Shown(en.Text, en.Placeholder, en.IsPassword) + "]";
                case Editor ed:
                    return "[" + (Name(ed) ?? "editor") + ": " + Shown(ed.Text, ed.Placeholder, false) + "]";
                case SearchBar s:
                    return "[" + (Name(s) ?? "search") + ": " + Shown(s.Text, s.Placeholder, false) + "]";
                case Button b:
                    return "(" + (b.Text ?? Name(b) ?? "button") + (b.IsEnabled ? "" : ", disabled") + ")";
                case Switch sw:
                    return (Name(sw) ?? "switch") + " [" + (sw.IsToggled ? "on" : "off") + "]";
                case CheckBox cb:
                    return "[" + (cb.IsChecked ? "x" : " ") + "] " + (Name(cb) ?? "checkbox");
                case Picker p:
                    return "[" + (Name(p) ?? "picker") + ": " + (p.SelectedItem != null ? p.ItemDisplayBinding == null ? p.SelectedItem.ToString() : p.Items[p.SelectedIndex] : "(" + p.Title + ")") + " v]";
                case ActivityIndicator a:
                    return a.IsRunning ? "(busy...)" : null;
                case ListView lv:
                    return "list " + (Name(lv) ?? "") + ":";
                case ItemsView iv:
                    return "list " + (Name(iv) ?? "") + ":";
                case WebView w:
                    return "web: " + (w.Source as UrlWebViewSource)?.Url;
                default:
                    return null;
            }
        }

        static string Shown(string text, string placeholder, bool password)
        {
            if (string.IsNullOrEmpty(text))
                return "(" + placeholder + ")";
            return password ? new string('*', text.Length) : text;
        }

        static IEnumerable<object> Items(IEnumerable source) => source == null ? Enumerable.Empty<object>() : source.Cast<object>().ToList();

        /// <summary>Each item of a list as (is group header, text).</summary>
        IEnumerable<Tuple<bool, string>> ListItems(ListView lv)
        {
            var list = ((ITemplatedItemsView<Cell>)lv).TemplatedItems;
            if (lv.IsGroupingEnabled)
            {
                for (int g = 0; g < list.Count; g++)
                {
                    var group = list.GetGroup(g);
                    yield return Tuple.Create(true, CellText(group.HeaderContent) ?? lv.GetDisplayTextFromGroup(group.BindingContext) ?? "");
                    for (int i = 0; i < group.Count; i++)
                        yield return Tuple.Create(false, CellText(group[i]));
                }
            }
            else
            {
                for (int i = 0; i < list.Count; i++)
                    yield return Tuple.Create(false, CellText(list[i]));
            }
        }

        static string CellText(Cell cell)
        {
            switch (cell)
            {
                case null: return null;
                case SwitchCell s: return s.Text + " [" + (s.On ? "on" : "off") + "]";
                case EntryCell e: return e.Label + ": " + e.Text;
                case TextCell t: return string.IsNullOrEmpty(t.Detail) ? t.Text : t.Text + " | " + t.Detail;
                case ViewCell v: return Texts(v.View);
                default: return cell.ToString();
            }
        }

        static string Texts(Element e)
        {
            var parts = new List<string>();
            void Walk(Element x)
            {
                if (x is VisualElement ve && !ve.IsVisible)
                    return;
                switch (x)
                {
                    case XLabel l when !string.IsNullOrEmpty(LabelText(l)): parts.Add(LabelText(l)); break;
                    case Button b when !string.IsNullOrEmpty(b.Text): parts.Add("(" + b.Text + ")"); break;
                    case Switch s: parts.Add("[" + (s.IsToggled ? "on" : "off") + "]"); break;
                    case Entry en: parts.Add("[" + en.Text + "]"); break;
                }
                if (x != null)
                    foreach (var c in ((IElementController)x).LogicalChildren)
                        Walk(c);
            }
            Walk(e);
            return string.Join(" | ", parts);
        }

        View ItemView(ItemsView iv, object item)
        {
            if (iv.ItemTemplate == null)
                return null;
            return itemViews.GetValue(item, it =>
            {
                var template = iv.ItemTemplate is DataTemplateSelector sel ? sel.SelectTemplate(it, iv) : iv.ItemTemplate;
                var view = template.CreateContent() as View;
                if (view != null)
                {
                    view.BindingContext = it;
                    view.Parent = iv;
                }
                return view;
            });
        }

        string ItemText(ItemsView iv, object item)
        {
            var v = ItemView(iv, item);
            return v != null ? Texts(v) : item?.ToString();
        }

        // ---- input ----

        void ReadLines()
        {
            while (!stopped)
            {
                WaitSettled();
                string line = input.ReadLine();
                if (stopped)
                    return;
                if (line == null)
                    line = "quit";
                line = line.Trim();
                if (line.Length == 0)
                    continue;
                Write("> " + line);
                using (var done = new ManualResetEventSlim())
                {
                    long start = Environment.TickCount;
                    void Attempt()
                    {
                        string error = Execute(line, out bool retry);
                        if (retry && Environment.TickCount - start < RetryMillis)
                        {
                            main.PostDelayed(Attempt, 100);
                            return;
                        }
                        if (error != null)
                            Write("? " + error);
                        Refresh();
                        done.Set();
                    }
                    if (!main.Post(Attempt))
                        return;
                    while (!done.Wait(200))
                        if (stopped)
                            return;
                }
                if (line == "quit")
                    return;
            }
        }

        void WaitSettled()
        {
            long start = Environment.TickCount;
            while (!stopped && Environment.TickCount - start < 10000)
            {
                var q = Looper.MainLooper?.Queue;
                if (Environment.TickCount - lastChange >= SettleMillis && (q == null || q.IsIdle))
                    return;
                Thread.Sleep(50);
            }
        }

        /// <summary>Runs one typed line on the main thread; returns an error text or null.</summary>
        string Execute(string line, out bool retry)
        {
            retry = false;
            string verb = line.Split(' ')[0];
            string rest = line.Length > verb.Length ? line.Substring(verb.Length + 1).Trim() : "";
            switch (verb)
            {
                case "quit":
                    activity?.Finish();
                    return null;
                case "back":
                    Back();
                    return null;
                case "tap":
                    if (Tap(rest))
                        return null;
                    retry = true;
                    return "nothing to tap named or showing \"" + rest + "\"";
                case "type":
                    int sp = rest.IndexOf(' ');
                    string name = sp < 0 ? rest : rest.Substring(0, sp);
                    string text = sp < 0 ? "" : rest.Substring(sp + 1);
                    if (Type(name, text))
                        return null;
                    retry = true;
                    return "no text field named \"" + name + "\"";
                default:
                    return "unknown command; use: tap <name or text>, type <name> <text>, back, quit";
            }
        }

        void Back()
        {
            Overlay top;
            lock (overlays) top = overlays.LastOrDefault();
            if (top != null)
            {
                if (top.Cancelable)
                {
                    if (top.Cancel != null)
                        top.Cancel();
                    else
                        Remove(top);
                }
                return;
            }
            Tuple<Page, Action> popup;
            lock (popups) popup = popups.LastOrDefault();
            if (popup != null)
            {
                if (!popup.Item1.SendBackButtonPressed())
                    popup.Item2?.Invoke();
                return;
            }
            activity?.OnBackPressed();
        }

        static bool Is(string shown, string wanted) => shown != null && string.Equals(shown.Trim(), wanted, StringComparison.OrdinalIgnoreCase);

        /// <summary>The elements shown, top layer first: the top popup's, else the page's.</summary>
        IEnumerable<Element> Layer()
        {
            var popup = Popups.LastOrDefault();
            if (popup != null)
                return All(popup);
            var app = Xamarin.Forms.Application.Current;
            var chain = Shown(app).Where(p => !Popups.Contains(p)).ToList();
            return chain.Count == 0 ? Enumerable.Empty<Element>() : All(chain[chain.Count - 1]);
        }

        static IEnumerable<Element> All(Element e)
        {
            if (e is VisualElement ve && !ve.IsVisible)
                yield break;
            yield return e;
            if (e is ListView || e is ItemsView)
                yield break;
            foreach (var c in ((IElementController)e).LogicalChildren)
                foreach (var x in All(c))
                    yield return x;
        }

        bool Tap(string target)
        {
            Overlay top;
            lock (overlays) top = overlays.LastOrDefault();
            if (top != null)
            {
                var choice = top.Buttons.Concat(top.Items).FirstOrDefault(c => Is(c.Text, target));
                if (choice == null)
                    return false;
                choice.Tapped();
                return true;
            }
            var shown = Layer().ToList();
            var named = shown.FirstOrDefault(e => e.StyleId == target);
            if (named != null && Activate(named))
                return true;
            foreach (var e in shown)
            {
                switch (e)
                {
                    case Button b when Is(b.Text, target) && b.IsEnabled:
                        b.SendClicked();
                        return true;
                    case XLabel l when l.FormattedText != null && l.FormattedText.Spans.FirstOrDefault(s => Is(s.Text, target) && s.GestureRecognizers.Count > 0) is Span span:
                        foreach (var g in span.GestureRecognizers.OfType<TapGestureRecognizer>())
                            g.SendTapped(l);
                        return true;
                    case XLabel l when Is(LabelText(l), target) && Tappable(l):
                        return Activate(l);
                    case ListView lv when TapListItem(lv, target):
                        return true;
                    case ItemsView iv when TapItem(iv, target):
                        return true;
                    case Switch sw when Is(Name(sw), target):
                        sw.IsToggled = !sw.IsToggled;
                        return true;
                }
            }
            var app = Xamarin.Forms.Application.Current;
            var chain = Shown(app).Where(p => !Popups.Contains(p)).ToList();
            foreach (var tabs in chain.OfType<TabbedPage>())
            {
                var tab = tabs.Children.FirstOrDefault(c => Is(c.Title, target));
                if (tab != null)
                {
                    tabs.CurrentPage = tab;
                    return true;
                }
            }
            var item = chain.SelectMany(p => p.ToolbarItems).FirstOrDefault(t => t.IsEnabled && (Is(t.Text, target) || Is(t.StyleId, target)));
            if (item != null)
            {
                ((IMenuItemController)item).Activate();
                return true;
            }
            return false;
        }

        static bool Activate(Element e)
        {
            switch (e)
            {
                case Button b:
                    if (!b.IsEnabled)
                        return false;
                    b.SendClicked();
                    return true;
                case Switch s:
                    s.IsToggled = !s.IsToggled;
                    return true;
                case CheckBox c:
                    c.IsChecked = !c.IsChecked;
                    return true;
                case View v when Tappable(v):
                    foreach (var g in v.GestureRecognizers.OfType<TapGestureRecognizer>())
                        g.SendTapped(v);
                    return true;
                case Entry en:
                    en.Focus();
                    return true;
                default:
                    return false;
            }
        }

        bool TapListItem(ListView lv, string target)
        {
            var list = ((ITemplatedItemsView<Cell>)lv).TemplatedItems;
            if (lv.IsGroupingEnabled)
            {
                for (int g = 0; g < list.Count; g++)
                {
                    var group = list.GetGroup(g);
                    for (int i = 0; i < group.Count; i++)
                    {
                        if (Matches(CellText(group[i]), target))
                        {
                            lv.NotifyRowTapped(g, i, group[i]);
                            return true;
                        }
                    }
                }
                return false;
            }
            for (int i = 0; i < list.Count; i++)
            {
                // A switch cell named by its text: its switch is tapped and flips.
                if (list[i] is SwitchCell sc && Is(sc.Text, target))
                {
                    sc.On = !sc.On;
                    return true;
                }
                if (Matches(CellText(list[i]), target))
                {
                    lv.NotifyRowTapped(i, list[i]);
                    return true;
                }
            }
            return false;
        }

        bool TapItem(ItemsView iv, string target)
        {
            foreach (var item in Items(iv.ItemsSource))
            {
                if (!Matches(ItemText(iv, item), target))
                    continue;
                var view = ItemView(iv, item);
                if (view != null && Tappable(view))
                    Activate(view);
                else if (iv is SelectableItemsView s && s.SelectionMode != SelectionMode.None)
                    s.SelectedItem = item;
                return true;
            }
            return false;
        }

        /// <summary>An item matches its whole text or one of its parts.</summary>
        static bool Matches(string text, string target) => text != null && (Is(text, target) || text.Split('|').Any(p => Is(p, target)));

        bool Type(string name, string text)
        {
            Overlay top;
            lock (overlays) top = overlays.LastOrDefault();
            if (top != null)
            {
                var field = top.Entries.FirstOrDefault(e => Is(e.Hint, name) || top.Entries.Count == 1);
                if (field == null)
                    return false;
                field.Text = text;
                return true;
            }
            var named = Layer().FirstOrDefault(e => e.StyleId == name);
            switch (named)
            {
                case InputView iv:
                    iv.Text = text;
                    return true;
                case Picker p:
                    int index = p.Items.IndexOf(p.Items.FirstOrDefault(i => Is(i, text)));
                    if (index < 0)
                        return false;
                    p.SelectedIndex = index;
                    return true;
                default:
                    return false;
            }
        }
    }
}
