// Stand-in for the phone: starts the launcher activity as Android does, shows the current screen as text
// (page, popup, dialogs, what the app handed over) and acts on it: tap, type, pick, back, answer, push.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Android.App;
using Flurl.Http;
using Flurl.Http.Configuration;
using Rg.Plugins.Popup.Services;
using WindowsAzure.Messaging.NotificationHubs;
using Xamarin.CommunityToolkit.Effects;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using Application = Xamarin.Forms.Application;

namespace StandIn
{
    public class Handset
    {
        float brightness = -1;
        string tags = "";

        public string Start()
        {
            FlurlHttp.Configure(s => s.HttpClientFactory = new BusyClientFactory());
            System.Globalization.CultureInfo.DefaultThreadCurrentCulture = new System.Globalization.CultureInfo("es-MX"); // the phone's locale
            Phone.Main = new MainLoop();
            ActivityLauncher.Launch(typeof(JaldeTix.Droid.MainActivity).Assembly);
            Phone.Main.WaitIdle();
            return Screen();
        }

        /// <summary>Runs one command ("tap X", "type FIELD TEXT", "pick FIELD ITEM", "back", "answer BUTTON", "refresh", "push TITLE | BODY") and returns the screen after it.</summary>
        public string Do(string command)
        {
            var space = command.IndexOf(' ');
            var verb = space < 0 ? command : command.Substring(0, space);
            var rest = space < 0 ? "" : command.Substring(space + 1).Trim();
            string problem = null;
            OnMain(() =>
            {
                switch (verb)
                {
                    case "tap": problem = Tap(rest); break;
                    case "type": problem = Type(rest); break;
                    case "pick": problem = Pick(rest); break;
                    case "back": ActivityLauncher.Current?.OnBackPressed(); break;
                    case "answer": if (!Phone.Answer(rest)) problem = "no dialog has the button " + rest; break;
                    case "swipe": problem = Swipe(rest); break;
                    case "refresh": var pull = Active().OfType<RefreshView>().FirstOrDefault(); if (pull == null) problem = "nothing on the screen refreshes"; else pull.IsRefreshing = true; break;
                    case "push":
                        var parts = rest.Split('|');
                        // The message reaches the app's listener whatever tags it registered,
                        // whereas a hub send addressed to a tag expression reaches only devices
                        // registered under matching tags.
                        if (!NotificationHub.Deliver(parts[0].Trim(), parts.Length > 1 ? parts[1].Trim() : "")) problem = "the app listens to no notification hub";
                        break;
                    default: problem = "unknown command: " + verb; break;
                }
            });
            var screen = Screen();
            return problem == null ? screen : "! " + problem + "\n" + screen;
        }

        static void OnMain(Action action)
        {
            Phone.Main.Send(_ => action(), null);
            Phone.Main.WaitIdle();
        }

        // ---------- what the screen shows ----------

        public string Screen()
        {
            var sb = new StringBuilder();
            Phone.Main.Send(_ => Render(sb), null); // callers have waited for the app already; reading the screen starts no work
            return sb.ToString().TrimEnd();
        }

        void Render(StringBuilder sb)
        {
            var app = Application.Current;
            if (ActivityLauncher.Current == null || app == null) { sb.AppendLine("(the app is closed)"); return; }
            var page = CurrentPage(out var tabs);
            sb.AppendLine("== " + (Title(page) ?? page.GetType().Name) + " ==");
            if (tabs != null)
                sb.AppendLine("tabs: " + string.Join(" | ", tabs.Children.Select(c => c == tabs.CurrentPage ? "[" + Title(c) + "]" : Title(c))));
            if (page.ToolbarItems.Count > 0)
                sb.AppendLine("toolbar: " + string.Join(" ", page.ToolbarItems.Select(t => "[" + (t.Text ?? t.StyleId) + "]")));
            Walk(page, sb, 1);
            var popup = PopupNavigation.Instance.PopupStack.LastOrDefault();
            if (popup != null)
            {
                sb.AppendLine("== popup " + popup.GetType().Name + " ==");
                Walk(popup, sb, 1);
            }
            foreach (var d in Phone.Dialogs) sb.AppendLine("dialog: " + d);
            if (Phone.Loading != null) sb.AppendLine("loading: " + Phone.Loading);
            if (Phone.Brightness != brightness) { brightness = Phone.Brightness; sb.AppendLine("brightness: " + brightness.ToString("0.##")); }
            var t = string.Join(", ", NotificationHub.Tags);
            if (t != tags) { tags = t; sb.AppendLine("push tags: " + t); }
            foreach (var h in Phone.TakeHanded()) sb.AppendLine("phone: " + h);
        }

        static Page CurrentPage(out TabbedPage tabs)
        {
            var app = Application.Current;
            Page page = app.MainPage.Navigation.ModalStack.LastOrDefault() ?? app.MainPage;
            while (page is NavigationPage nav) page = nav.CurrentPage;
            tabs = page as TabbedPage;
            return tabs?.CurrentPage ?? page;
        }

        static string Title(Page p) => string.IsNullOrWhiteSpace(p?.Title) ? null : p.Title;

        static void Walk(Element e, StringBuilder sb, int depth)
        {
            if (e is VisualElement v && (!v.IsVisible || v.Opacity == 0)) return;
            var text = Show(e);
            if (!string.IsNullOrWhiteSpace(text)) sb.Append(' ', depth * 2).AppendLine(text);
            foreach (var child in e.LogicalChildren)
            {
                if (e is ItemsView && child is View)
                {
                    var item = new StringBuilder();
                    Walk(child, item, 0);
                    var lines = item.ToString().Split('\n').Select(l => l.Trim()).Where(l => l.Length > 0);
                    if (lines.Any()) sb.Append(' ', depth * 2).AppendLine("• " + string.Join(" / ", lines));
                }
                else Walk(child, sb, depth + (text == null ? 0 : 1));
            }
        }

        static string Show(Element e)
        {
            switch (e)
            {
                case Label l: var text = Clean(l.FormattedText?.ToString() ?? l.Text); return l.TextType == TextType.Html ? System.Net.WebUtility.HtmlDecode(text) : text;
                case Image i: return Picture(i.Source);
                case FFImageLoading.Forms.CachedImage ci: return Picture(ci.Source);
                case Button b: return "[" + (Clean(b.Text) ?? b.StyleId ?? Picture(b.ImageSource)?.Trim('(', ')') ?? "button") + "]";
                case ImageButton ib: return "[" + (ib.StyleId ?? "image") + "]";
                case SearchBar s: return "<" + (s.Placeholder ?? s.StyleId) + ": " + s.Text + ">";
                case Entry en: return "<" + (en.Placeholder ?? en.StyleId) + ": " + (en.IsPassword ? new string('*', (en.Text ?? "").Length) : en.Text) + ">";
                case Editor ed: return "<" + (ed.Placeholder ?? ed.StyleId) + ": " + ed.Text + ">";
                case Picker p: return "<" + (p.Title ?? p.StyleId) + ": " + (p.SelectedIndex >= 0 && p.SelectedIndex < p.Items.Count ? p.Items[p.SelectedIndex] : "") + ">";
                case Switch sw: return (sw.IsToggled ? "(on) " : "(off) ") + sw.StyleId;
                case CheckBox cb: return (cb.IsChecked ? "[x] " : "[ ] ") + cb.StyleId;
                case RadioButton r: return (r.IsChecked ? "(•) " : "( ) ") + r.Content;
                case Pin pin: return "pin: " + pin.Label + (string.IsNullOrEmpty(pin.Address) ? "" : ", " + pin.Address);
                case Map m: return m.VisibleRegion == null ? "map" : $"map at {m.VisibleRegion.Center.Latitude:0.####},{m.VisibleRegion.Center.Longitude:0.####}";
                default: return null;
            }
        }

        static string Clean(string s) =>
            string.IsNullOrWhiteSpace(s) ? null : Regex.Replace(Regex.Replace(Regex.Replace(s, "<[^>]+>", " "), "[\uE000-\uF8FF]", m => "(" + Icon(m.Value[0]) + ")"), @"\s+", " ").Trim();

        static string Picture(ImageSource source)
        {
            switch (source)
            {
                case FontImageSource f: return string.IsNullOrEmpty(f.Glyph) ? null : "(" + Icon(f.Glyph[0]) + ")";
                case FileImageSource f: return "(image " + System.IO.Path.GetFileNameWithoutExtension(f.File) + ")";
                case UriImageSource u: return "(image " + System.IO.Path.GetFileNameWithoutExtension(u.Uri?.AbsolutePath) + ")";
                case StreamImageSource _: return "(image)";
                default: return null;
            }
        }

        // The icon font's glyphs that the app shows, by name, so that a user can tap them.
        static readonly Dictionary<char, string> icons = new Dictionary<char, string>
        {
            ['\uf007'] = "user", ['\uf279'] = "map", ['\uf095'] = "phone", ['\uf071'] = "warning", ['\uf00d'] = "close",
            ['\uf145'] = "ticket", ['\uf12a'] = "exclamation", ['\uf0f3'] = "bell", ['\uf07a'] = "cart", ['\uf3c5'] = "location",
            ['\uf058'] = "check", ['\uf00c'] = "check", ['\uf053'] = "back", ['\uf104'] = "back", ['\uf002'] = "search",
            ['\uf424'] = "expand", ['\uf2f5'] = "sign-out", ['\uf1da'] = "history", ['\uf167'] = "youtube", ['\uf14d'] = "share",
            ['\uf128'] = "question", ['\uf0e0'] = "envelope", ['\uf0ca'] = "list", ['\uf068'] = "minus", ['\uf067'] = "plus",
            ['\uf054'] = "next", ['\uf023'] = "lock", ['\uf015'] = "home", ['\uf013'] = "gear", ['\uf232'] = "whatsapp",
            ['+'] = "plus", ['\uf124'] = "directions", ['\uf017'] = "clock", ['\uf4a6'] = "comments",
        };

        static string Icon(char c) => icons.TryGetValue(char.ToLowerInvariant(c), out var n) ? n : "icon " + ((int)c).ToString("x");

        // ---------- finding and acting ----------

        static IEnumerable<Element> Visible(Element e)
        {
            if (e is VisualElement v && (!v.IsVisible || !v.IsEnabled)) yield break;
            yield return e;
            if (e is Label l && l.FormattedText != null)
                foreach (var span in l.FormattedText.Spans) yield return span;
            foreach (var c in e.LogicalChildren)
                foreach (var d in Visible(c)) yield return d;
        }

        static IEnumerable<Element> Active()
        {
            var popup = PopupNavigation.Instance.PopupStack.LastOrDefault();
            return popup != null ? Visible(popup) : Visible(CurrentPage(out _));
        }

        static IEnumerable<string> Names(Element e)
        {
            if (e.StyleId != null) yield return e.StyleId;
            var shown = e is Span s ? s.Text : Show(e);
            if (shown != null) yield return shown.Trim('[', ']', '<', '>');
            if (e is InputView || e is Picker)
            {
                if (e is Entry en && en.Placeholder != null) yield return en.Placeholder;
                if (e is Editor ed && ed.Placeholder != null) yield return ed.Placeholder;
                if (e is SearchBar sb && sb.Placeholder != null) yield return sb.Placeholder;
                if (e is Picker p && p.Title != null) yield return p.Title;
            }
        }

        static T Find<T>(IEnumerable<Element> elements, string name) where T : class
        {
            var list = elements.ToList();
            bool Is(Element e, Func<string, bool> match) => e is T && Names(e).Any(n => n != null && match(Clean(n) ?? ""));
            return (list.FirstOrDefault(e => Is(e, n => string.Equals(n, name, StringComparison.OrdinalIgnoreCase)))
                ?? list.FirstOrDefault(e => Is(e, n => n.IndexOf(name, StringComparison.OrdinalIgnoreCase) >= 0))) as T;
        }

        static string Tap(string name)
        {
            if (Phone.Dialogs.Count > 0) return "a dialog is open: answer it first";
            if (PopupNavigation.Instance.PopupStack.Count == 0)
            {
                var page = CurrentPage(out var tabs);
                var item = page.ToolbarItems.FirstOrDefault(t => string.Equals(t.Text ?? t.StyleId, name, StringComparison.OrdinalIgnoreCase));
                if (item != null) { item.Activate(); return null; }
                var tab = tabs?.Children.FirstOrDefault(c => string.Equals(c.Title, name, StringComparison.OrdinalIgnoreCase));
                if (tab != null) { tabs.CurrentPage = tab; return null; }
            }
            // The target is found by name rather than by a touch position, an exact match before a
            // partial one, among the visible and enabled elements of the top popup or page. Two
            // elements that share a name resolve to the first in tree order.
            var target = Find<Element>(Active(), name);
            if (target == null) return "nothing on the screen is called " + name;
            for (var e = target; e != null; e = e.Parent)
            {
                if (e is VisualElement ve && !ve.IsEnabled) return name + " is disabled";
                switch (e)
                {
                    case Button b: b.SendClicked(); return null;
                    case ImageButton ib: ib.SendClicked(); return null;
                    case RadioButton r: r.IsChecked = true; return null;
                    case CheckBox c: c.IsChecked = !c.IsChecked; return null;
                    case Switch s: s.IsToggled = !s.IsToggled; return null;
                    case Pin pin: pin.SendMarkerClick(); return null;
                }
                var taps = (e.GetType().GetProperty("GestureRecognizers")?.GetValue(e) as IEnumerable)?.OfType<TapGestureRecognizer>().ToList();
                // Every TapGestureRecognizer on the element fires on this one tap, including one
                // that sets NumberOfTapsRequired above one, which a single tap on a device would
                // not trigger.
                if (taps != null && taps.Count > 0) { foreach (var t in taps) t.SendTapped(e as View); return null; }
                if (TouchEffect.GetCommand(e) != null) { TouchEffect.Tap(e); return null; }
                if (e.Parent is SelectableItemsView items && items.SelectionMode != SelectionMode.None)
                {
                    // In Multiple mode a tap only adds the item, even one already selected, while
                    // on a device tapping a selected item deselects it.
                    if (items.SelectionMode == SelectionMode.Multiple) items.SelectedItems.Add(e.BindingContext);
                    else items.SelectedItem = e.BindingContext;
                    return null;
                }
                if (e is Page) break;
            }
            return name + " does nothing when tapped";
        }

        // "swipe TEXT": scrolls the carousel that holds the item showing TEXT to that item.
        static string Swipe(string name)
        {
            var target = Find<Element>(Active(), name);
            for (var e = target; e != null; e = e.Parent)
                if (e.Parent is Xamarin.Forms.CarouselView carousel) { carousel.CurrentItem = e.BindingContext; return null; }
            return target == null ? "nothing on the screen is called " + name : name + " is in no carousel";
        }

        // "type FIELD TEXT": the longest start of the words that names a field is the field, the rest the text.
        static string Type(string rest)
        {
            var words = rest.Split(' ');
            for (var i = words.Length - 1; i >= 1; i--)
            {
                var input = Find<InputView>(Active(), string.Join(" ", words.Take(i)));
                if (input == null) continue;
                var text = string.Join(" ", words.Skip(i));
                switch (input)
                {
                    // The whole text is set at once, so TextChanged fires once rather than once
                    // per keystroke. Completed, like the search button for a SearchBar, is always
                    // sent as if the return key were pressed at the end.
                    case Entry en: en.Text = text; en.SendCompleted(); break;
                    case Editor ed: ed.Text = text; break;
                    case SearchBar sb: sb.Text = text; sb.OnSearchButtonPressed(); break;
                }
                return null;
            }
            return "no field on the screen is called " + rest;
        }

        static string Pick(string rest)
        {
            var words = rest.Split(' ');
            for (var i = words.Length - 1; i >= 1; i--)
            {
                var name = string.Join(" ", words.Take(i));
                var picker = Find<Picker>(Active(), name);
                if (picker == null) continue;
                var item = string.Join(" ", words.Skip(i));
                int IndexIn(Picker p) => p.Items.ToList().FindIndex(x => string.Equals(x, item, StringComparison.OrdinalIgnoreCase)) is var k && k >= 0 ? k
                    : p.Items.ToList().FindIndex(x => x?.IndexOf(item, StringComparison.OrdinalIgnoreCase) >= 0);
                // pickers sharing a title: the one that holds the item
                picker = Active().OfType<Picker>().FirstOrDefault(p => Find<Picker>(new Element[] { p }, name) != null && IndexIn(p) >= 0) ?? picker;
                var index = IndexIn(picker);
                if (index < 0) return picker.Title + " has no item " + item + " (" + string.Join(", ", picker.Items) + ")";
                // The item is selected without opening the picker's dialog, so nothing the app
                // does when the picker gains focus runs.
                picker.SelectedIndex = index;
                return null;
            }
            return "no list to pick from is called " + rest;
        }

        // The app's requests count as work in flight, so the phone knows when the app is idle.
        class BusyClientFactory : DefaultHttpClientFactory
        {
            public override HttpMessageHandler CreateMessageHandler() => new BusyHandler(base.CreateMessageHandler());
        }

        class BusyHandler : DelegatingHandler
        {
            public BusyHandler(HttpMessageHandler inner) : base(inner) { }

            protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, System.Threading.CancellationToken token)
            {
                using (Phone.Busy()) return await base.SendAsync(request, token);
            }
        }
    }
}
