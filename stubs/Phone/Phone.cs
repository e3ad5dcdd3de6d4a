// Stand-in for the phone that hosts ImmunoTox.App: its renderer (page lifecycle, a text screen
// that builds list rows from their templates) and its touch screen (taps, typing, picks, back).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ImmunoTox;
using ImmunoTox.Views;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Phone {
    public class Phone {
        static bool _PlatformReady;

        List<Page> _Shown = new List<Page>();
        List<(Element Element, View View, string Text)> _Items;

        public App App { get; private set; }
        public string Screen { get; private set; }

        /// <summary>
        /// Starts the app as the phone does: the platform, then the app, its start and its main page.
        /// </summary>
        public static Phone Start() {
            var phone = new Phone();
            MainLoop.Instance.Crashes.Clear();
            MainLoop.Instance.AfterWork = phone.SendLifecycle;
            phone.Do(() => {
                if (!_PlatformReady) {
                    Device.PlatformServices = new PlatformServices();
                    Device.Info = new PhoneDeviceInfo();
                    Device.SetIdiom(TargetIdiom.Phone);
                    DependencyService.Register<ISystemResourcesProvider, SystemResources>();
                    DependencyService.Register<IDeserializer, PropertiesStore>();
                    _PlatformReady = true;
                }
                phone.App = new App();
                // A renderer ends each scroll that the app asks for.
                phone.App.DescendantAdded += (sender, e) => {
                    if (e.Element is ScrollView scroll) {
                        // The scroll position is never changed and the finish is sent at once,
                        // unlike a platform renderer, which scrolls first.
                        scroll.ScrollToRequested += (s, args) => ((IScrollViewController)s).SendScrollFinished();
                    }
                };
                phone.App.SendStart();
            });
            return phone;
        }

        /// <summary>
        /// Runs one input line (menu, tap TEXT, type PLACEHOLDER=TEXT, pick TITLE=ITEM, back) and
        /// returns the screen after it.
        /// </summary>
        public string Run(string line) {
            var (command, argument) = (line.Trim() + " ").Split(' ', 2) switch { var p => (p[0], p[1].Trim()) };
            var (name, value) = argument.Split('=', 2) switch { var p => (p[0], p.Length > 1 ? p[1] : "") };
            // Back pops the detail's navigation stack and nothing else, so it neither closes an
            // open menu nor pops a modal page, unlike the phone's back key.
            Do(command switch {
                "menu" => () => ((FlyoutPage)App.MainPage).IsPresented = true,
                "tap" => Tap(argument),
                "type" => Type(name, value),
                "pick" => Pick(name, value),
                "back" => () => Detail?.PopAsync(),
                _ => throw new ArgumentException($"unknown input: {line}")
            });
            return Screen;
        }

        NavigationPage Detail => (App.MainPage as FlyoutPage)?.Detail as NavigationPage;

        void Do(Action action) {
            MainLoop.Instance.Run(action);
            Screen = Render();
        }

        /// <summary>
        /// Sends Disappearing to the pages no longer shown and Appearing to the ones now shown:
        /// the main page, its menu, its detail and the pages pushed on it.
        /// </summary>
        void SendLifecycle() {
            var shown = new List<Page>();
            Page page = App?.MainPage;
            if (page is FlyoutPage flyout) {
                shown.Add(flyout);
                shown.Add(flyout.Flyout);
                page = flyout.Detail;
            }
            for (; page != null; page = (page as NavigationPage)?.CurrentPage) {
                shown.Add(page);
            }
            var gone = _Shown.Except(shown).Reverse().ToList();
            var come = shown.Except(_Shown).ToList();
            _Shown = shown;
            gone.ForEach(p => p.SendDisappearing());
            come.ForEach(p => p.SendAppearing());
        }

        string Render() {
            _Items = new List<(Element, View, string)>();
            var screen = new StringBuilder();
            if (App.MainPage is FlyoutPage flyout && flyout.IsPresented) {
                screen.AppendLine("== Menu ==");
                Walk(flyout.Flyout, screen);
            }
            var page = _Shown.Last();
            screen.AppendLine($"== {page.Title} ==" + string.Concat(page.ToolbarItems.Select(t => $" [{t.Text}]")));
            Walk(page, screen);
            foreach (var crash in MainLoop.Instance.Crashes) {
                screen.AppendLine("CRASH: " + crash);
            }
            return screen.ToString();
        }

        void Walk(Element element, StringBuilder screen) {
            if (element is VisualElement visual && !visual.IsVisible) {
                return;
            }
            var rowOf = element switch {
                StackLayout { Orientation: StackOrientation.Horizontal } => (Func<Element, int>)(e => 0),
                Grid { ColumnDefinitions.Count: > 1 } => e => Grid.GetRow((BindableObject)e),
                _ => null
            };
            if (rowOf != null || Token(element) != null) {
                var children = rowOf == null ? new[] { element } : Children(element);
                foreach (var row in children.GroupBy(rowOf ?? (e => 0)).OrderBy(g => g.Key)) {
                    var tokens = new List<string>();
                    foreach (var child in row) {
                        Flatten(child, tokens);
                    }
                    if (tokens.Count > 0) {
                        screen.AppendLine(string.Join(" ", tokens));
                    }
                }
                return;
            }
            foreach (var child in Children(element)) {
                Walk(child, screen);
            }
        }

        void Flatten(Element element, List<string> tokens) {
            if (element is VisualElement visual && !visual.IsVisible) {
                return;
            }
            var token = Token(element);
            if (token != null) {
                if (token.Length > 0) {
                    tokens.Add(token);
                }
                return;
            }
            foreach (var child in Children(element)) {
                Flatten(child, tokens);
            }
        }

        /// <summary>
        /// What a control shows, noted for taps and typing; null for a layout.
        /// </summary>
        string Token(Element element) {
            string text;
            switch (element) {
                case Circle circle:
                    var inner = new List<string>();
                    Flatten(circle.Content, inner);
                    return $"({string.Join(" ", inner)})";
                case Label label when label.FormattedText != null:
                    foreach (var span in label.FormattedText.Spans) {
                        _Items.Add((span, label, span.Text));
                    }
                    text = string.Concat(label.FormattedText.Spans.Select(s => s.Text));
                    break;
                case Label label:
                    text = label.Text;
                    break;
                case Button button:
                    text = button.Text;
                    _Items.Add((element, button, text));
                    return $"[{text}]" + (button.IsEnabled ? "" : " (off)");
                case InputView input:
                    _Items.Add((element, input, input.Placeholder));
                    return $"<{input.Placeholder}: {input.Text}>";
                case Picker picker:
                    _Items.Add((element, picker, picker.Title));
                    return $"{{{picker.Title}: {picker.SelectedItem}}}";
                case CheckBox check:
                    return check.IsChecked ? "[x]" : "[ ]";
                case ListView or ItemsView or Layout or ContentPage or ContentView or Cell:
                    return null;
                // Any other control, such as an Image or a Switch, shows nothing on this screen
                // and cannot be tapped, unlike on a phone, where it is drawn.
                default:
                    return "";
            }
            if (string.IsNullOrEmpty(text)) {
                return "";
            }
            _Items.Add((element, (View)element, text));
            return text;
        }

        /// <summary>
        /// A list's rows exist only when the renderer builds them from their templates, each with
        /// its item as binding context.
        /// </summary>
        IEnumerable<Element> Children(Element element) {
            switch (element) {
                case ListView list:
                    // A ListView's Header and Footer are left out here, unlike on a phone, which
                    // shows them.
                    return Rows(list.ItemsSource, list.IsGroupingEnabled, list.GroupHeaderTemplate, list.ItemTemplate, null);
                case GroupableItemsView items:
                    // Only a Header that is a View is shown here, and never a Footer or an
                    // EmptyView, unlike on a phone, where an empty CollectionView shows its
                    // EmptyView.
                    return Rows(items.ItemsSource, items.IsGrouped, items.GroupHeaderTemplate, items.ItemTemplate, items.Header as View);
                case ContentPage page:
                    return new[] { page.Content };
                default:
                    return ((IElementController)element).LogicalChildren;
            }
        }

        static IEnumerable<Element> Rows(IEnumerable source, bool grouped, DataTemplate groupTemplate, DataTemplate itemTemplate, View header) {
            var rows = new List<Element>();
            if (header != null) {
                rows.Add(header);
            }
            foreach (var item in source ?? new object[0]) {
                if (grouped) {
                    rows.Add(Build(groupTemplate, item));
                    rows.AddRange(((IEnumerable)item).Cast<object>().Select(i => Build(itemTemplate, i)));
                }
                else {
                    rows.Add(Build(itemTemplate, item));
                }
            }
            return rows;
        }

        static Element Build(DataTemplate template, object item) {
            // A DataTemplateSelector is not asked to choose a template for the item here, unlike
            // the platform renderers, which select one for each item.
            var content = template.CreateContent();
            var view = content is ViewCell cell ? cell.View : (View)content;
            view.BindingContext = item;
            return view;
        }

        /// <summary>
        /// Taps the nearest tap gesture, button or check box at or above the element that shows
        /// the text: its whole text first, else a part of it.
        /// </summary>
        Action Tap(string text) {
            var hit = _Items.FirstOrDefault(i => i.Text?.Trim() == text);
            if (hit.Element == null) {
                hit = _Items.FirstOrDefault(i => i.Text?.Contains(text) == true);
            }
            for (var element = hit.Element; element != null; element = element.Parent) {
                switch (element) {
                    case Button button:
                        return () => {
                            if (button.IsEnabled) {
                                button.SendClicked();
                            }
                        };
                    case CheckBox check:
                        return () => check.IsChecked = !check.IsChecked;
                    case IGestureRecognizers gestures when gestures.GestureRecognizers.OfType<TapGestureRecognizer>().Any():
                        var view = element as View ?? hit.View;
                        return () => gestures.GestureRecognizers.OfType<TapGestureRecognizer>().First().SendTapped(view);
                }
            }
            throw new ArgumentException($"nothing to tap shows \"{text}\"");
        }

        /// <summary>
        /// Types into the first entry with the placeholder that is still empty, else the first,
        /// letter by letter, then moves the focus out of it.
        /// </summary>
        Action Type(string placeholder, string text) {
            var inputs = _Items.Select(i => i.Element).OfType<InputView>().Where(i => i.Placeholder == placeholder).ToList();
            var input = inputs.FirstOrDefault(i => string.IsNullOrEmpty(i.Text)) ?? inputs.FirstOrDefault()
                ?? throw new ArgumentException($"no entry \"{placeholder}\"");
            var controller = (IVisualElementController)input;
            return () => {
                controller.SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, true);
                // The old text is cleared before typing, unlike typing on a phone, which adds to
                // what the entry already holds.
                input.Text = "";
                for (var i = 1; i <= text.Length; i++) {
                    input.Text = text.Substring(0, i);
                }
                controller.SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, false);
            };
        }

        Action Pick(string title, string item) {
            var picker = _Items.Select(i => i.Element).OfType<Picker>().FirstOrDefault(p => p.Title == title)
                ?? throw new ArgumentException($"no picker \"{title}\"");
            var index = picker.Items.IndexOf(item);
            if (index < 0) {
                throw new ArgumentException($"\"{item}\" is not in \"{title}\": {string.Join(", ", picker.Items)}");
            }
            return () => picker.SelectedIndex = index;
        }
    }
}
