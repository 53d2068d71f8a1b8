// The host's part of Android: starts MainActivity the way Android does (new, then the create
// call), shows the screen as text and works the user's commands on it: tab TITLE, tap
// TEXT-OR-NAME, toggle NAME, type NAME TEXT, back, show. Names are those of the pages' fields.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using ZallaLix.App.Droid;
using ZallaLix.App.Elements;

namespace AndroidHost
{
    public class Host
    {
        private static readonly TimeSpan Limit = TimeSpan.FromSeconds(20);
        private readonly Looper looper = new Looper();

        public Host()
        {
            Activity = new MainActivity();
            looper.Run(() => Activity.PerformCreate(null), Limit);
        }

        public MainActivity Activity { get; }

        public string ToolbarBackground => Activity.FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.toolbar).Background.Name;

        public NavigationPage Navigation => (NavigationPage)Application.Current.MainPage;

        /// <summary>The page the user looks at: the top popup, else the top page, or its selected tab.</summary>
        public Page Shown
        {
            get
            {
                var popup = PopupNavigation.PopupStack.LastOrDefault();
                if (popup != null)
                    return popup;
                return Navigation.CurrentPage is TabbedPage tabs ? tabs.CurrentPage : Navigation.CurrentPage;
            }
        }

        /// <summary>Works one command and waits for what it started; gives the screen after it.</summary>
        public string Do(string command)
        {
            var words = command.Trim().Split(' ', 2);
            var argument = words.Length > 1 ? words[1] : "";
            looper.Run(() =>
            {
                switch (words[0])
                {
                    case "tab":
                        var tabs = (TabbedPage)Navigation.CurrentPage;
                        tabs.CurrentPage = tabs.Children.Single(tab => tab.Title == argument);
                        break;
                    case "tap":
                        Tap(argument);
                        break;
                    case "toggle":
                        var toggle = (Switch)Find(argument);
                        toggle.IsToggled = !toggle.IsToggled;
                        break;
                    case "type":
                        var parts = argument.Split(' ', 2);
                        var entry = (Entry)Find(parts[0]);
                        entry.Text = parts.Length > 1 ? parts[1] : "";
                        entry.SendCompleted();
                        break;
                    case "back":
                        if (PopupNavigation.PopupStack.Count > 0)
                            PopupNavigation.PopAsync();
                        else
                            Navigation.PopAsync();
                        break;
                    case "show":
                        break;
                    default:
                        throw new ArgumentException("unknown command: " + words[0]);
                }
            }, Limit);
            return Screen();
        }

        public string Screen()
        {
            var screen = new StringBuilder();
            var top = Navigation.CurrentPage;
            if (Shown is PopupPage)
                screen.AppendLine("popup");
            else
            {
                screen.AppendLine("page: " + top.Title);
                if (top is TabbedPage tabs)
                    screen.AppendLine("tabs: " + string.Join(" | ", tabs.Children.Select(tab => tab == tabs.CurrentPage ? "[" + tab.Title + "]" : tab.Title)));
            }
            foreach (var item in ToolbarItems())
                screen.AppendLine("toolbar item " + item.Text);
            var names = Names();
            foreach (var (element, depth) in Visible(((ContentPage)Shown).Content))
            {
                var line = Line(element, names.TryGetValue(element, out var name) ? name + " " : "");
                if (line != null)
                    screen.Append(' ', depth * 2).AppendLine(line);
            }
            return screen.ToString();
        }

        private IEnumerable<ToolbarItem> ToolbarItems()
        {
            if (Shown is PopupPage)
                return Enumerable.Empty<ToolbarItem>();
            return Shown == Navigation.CurrentPage ? Shown.ToolbarItems : Navigation.CurrentPage.ToolbarItems.Concat(Shown.ToolbarItems);
        }

        private void Tap(string textOrName)
        {
            var item = ToolbarItems().FirstOrDefault(i => i.Text == textOrName);
            if (item != null)
            {
                ((IMenuItemController)item).Activate();
                return;
            }
            var view = (View)Find(textOrName);
            if (view is Button button)
                button.SendClicked();
            foreach (var gesture in view.GestureRecognizers.OfType<TapGestureRecognizer>())
                gesture.SendTapped(view);
        }

        /// <summary>A visible element of the shown page with that name, or a button with that text.</summary>
        private Element Find(string textOrName)
        {
            var names = Names();
            return Visible(((ContentPage)Shown).Content).Select(v => v.Element).FirstOrDefault(e => names.TryGetValue(e, out var name) && name == textOrName || e is Button b && b.Text == textOrName)
                ?? throw new ArgumentException("nothing called " + textOrName + " on the screen");
        }

        private Dictionary<Element, string> Names()
        {
            var names = new Dictionary<Element, string>();
            foreach (var page in new[] { Navigation.CurrentPage, Shown }.Distinct())
                foreach (var field in page.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public))
                    if (field.GetValue(page) is Element element)
                        names[element] = field.Name;
            return names;
        }

        /// <summary>The element and its visible descendants, each with its depth.</summary>
        private static IEnumerable<(Element Element, int Depth)> Visible(Element element, int depth = 1)
        {
            if (element is VisualElement visual && !visual.IsVisible)
                yield break;
            yield return (element, depth);
            foreach (var child in ((IElementController)element).LogicalChildren)
                foreach (var descendant in Visible(child, depth + 1))
                    yield return descendant;
        }

        private static string Line(Element element, string name)
        {
            switch (element)
            {
                case Label label:
                    return "label " + name + "\"" + label.Text + "\"" + (label.TextColor == Color.Default ? "" : " colour " + label.TextColor.ToHex());
                case Entry entry:
                    return "entry " + name + "\"" + entry.Text + "\"" + (entry.IsEnabled ? "" : " disabled");
                case Switch toggle:
                    return "switch " + name + (toggle.IsToggled ? "on" : "off");
                case Button button:
                    return "button " + name + "\"" + button.Text + "\"";
                case Image image:
                    return "image " + name + (image.Source is UriImageSource uri ? uri.Uri.ToString() : (image.Source as FileImageSource)?.File);
                case WebView web:
                    return "webview " + name + (web.Source as UrlWebViewSource)?.Url;
                case BoxView box:
                    return "box " + name + "height " + box.HeightRequest + " colour " + box.Color.ToHex();
                case ActivityIndicator indicator:
                    return indicator.IsRunning ? "loading " + name : null;
                case AdMobView ad:
                    return "ad placeholder " + ad.AdUnitId;
                default:
                    return null;
            }
        }
    }
}
