// Stand-in for Xamarin.Forms (no Xamarin package is served here): the types and members that ZalsaRo's
// code and XAML use, without rendering. The host (the phone's part) answers alerts and action sheets
// from Page.Answers, and each alert, action sheet, opened URI, push and pop is written as a line to
// standard output. Host calls: Device.Run, Application.SendStart, Page.SendAppearing, Button.SendClicked,
// TapGestureRecognizer.SendTapped, ListView.TemplatedItems, NotifyRowTapped and SendCellAppearing, Focus.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms
{
    public struct Color
    {
        public Color(double r, double g, double b) { R = r; G = g; B = b; }
        public double R { get; }
        public double G { get; }
        public double B { get; }
        public static readonly Color White = new Color(1, 1, 1), Black = new Color(0, 0, 0), Gray = new Color(0.5, 0.5, 0.5);
        /// <summary>
        /// Reads only six hex digits as RRGGBB and keeps no alpha, while Xamarin also accepts #RGB,
        /// #ARGB and #AARRGGBB. Here "#FFF" gives red 0, green 15/255 and blue 1.
        /// </summary>
        public static Color FromHex(string hex)
        {
            var v = Convert.ToInt32(hex.TrimStart('#'), 16);
            return new Color((v >> 16 & 255) / 255.0, (v >> 8 & 255) / 255.0, (v & 255) / 255.0);
        }
        public static bool operator ==(Color a, Color b) => a.Equals(b);
        public static bool operator !=(Color a, Color b) => !a.Equals(b);
        public override bool Equals(object o) => o is Color c && c.R == R && c.G == G && c.B == B;
        public override int GetHashCode() => (R, G, B).GetHashCode();
    }

    public struct Thickness
    {
        /// <summary>
        /// One size for all sides; Xamarin's Thickness keeps Left, Top, Right and Bottom apart.
        /// </summary>
        public Thickness(double size) { Size = size; }
        public double Size { get; }
    }

    public enum FontAttributes { None, Bold, Italic }
    public enum StackOrientation { Vertical, Horizontal }
    public enum SeparatorVisibility { Default, None }
    public enum TableIntent { Menu, Settings, Form, Data }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ContentPropertyAttribute : Attribute
    {
        public ContentPropertyAttribute(string name) { Name = name; }
        public string Name { get; }
    }

    public class BindableObject : INotifyPropertyChanged
    {
        readonly Dictionary<string, string> bindings = new Dictionary<string, string>();
        object context;
        bool ownContext;

        public event PropertyChangedEventHandler PropertyChanged;

        public object BindingContext
        {
            get => context;
            set { ownContext = true; SetContext(value); }
        }

        internal void Inherit(object value)
        {
            if (!ownContext) SetContext(value);
        }

        void SetContext(object value)
        {
            if (context is INotifyPropertyChanged old) old.PropertyChanged -= SourceChanged;
            context = value;
            if (value is INotifyPropertyChanged source) source.PropertyChanged += SourceChanged;
            foreach (var target in bindings.Keys) Apply(target);
            OnBindingContextChanged();
        }

        protected virtual void OnBindingContextChanged() { }

        // {Binding Path} from XAML: the property named target takes the context's Path ("" for the context itself)
        internal void SetBinding(string target, string path)
        {
            bindings[target] = path;
            Apply(target);
        }

        void SourceChanged(object sender, PropertyChangedEventArgs e)
        {
            foreach (var binding in bindings.Where(b => b.Value == e.PropertyName).ToList()) Apply(binding.Key);
        }

        void Apply(string target)
        {
            if (context == null) return;
            var path = bindings[target];
            // A path that names no property throws here, and dotted paths are not followed;
            // Xamarin only logs a failed binding and follows dotted paths.
            var value = path == "" ? context : context.GetType().GetProperty(path).GetValue(context);
            var property = GetType().GetProperty(target);
            // Bindings run one way only, from the context to this object, whereas Xamarin's
            // Entry.Text binds both ways by default.
            property.SetValue(this, property.PropertyType == typeof(string) ? value?.ToString() : value);
        }

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    public class Element : BindableObject
    {
        readonly List<Element> children = new List<Element>();
        Element parent;

        public string StyleId { get; set; }

        public Element Parent
        {
            get => parent;
            set { parent = value; value.children.Add(this); Inherit(value.BindingContext); }
        }

        protected T Adopt<T>(T child) where T : Element
        {
            if (child != null) child.Parent = this;
            return child;
        }

        protected override void OnBindingContextChanged()
        {
            foreach (var child in children) child.Inherit(BindingContext);
        }

        public IEnumerable<Element> Descendants() => children.SelectMany(c => new[] { c }.Concat(c.Descendants()));
    }

    public static class NameScopeExtensions
    {
        /// <summary>
        /// Matches StyleId among descendants; Xamarin's FindByName looks the name up in the XAML
        /// name scope.
        /// </summary>
        public static T FindByName<T>(this Element element, string name) =>
            element.Descendants().OfType<T>().FirstOrDefault(e => ((Element)(object)e).StyleId == name);
    }

    sealed class ElementCollection<T> : Collection<T> where T : Element
    {
        readonly Element owner;
        public ElementCollection(Element owner) { this.owner = owner; }
        protected override void InsertItem(int index, T item)
        {
            base.InsertItem(index, item);
            item.Parent = owner;
        }
    }

    public class VisualElement : Element
    {
        public Color BackgroundColor { get; set; }
        public bool IsVisible { get; set; } = true;
        public bool IsEnabled { get; set; } = true;
        public event EventHandler<FocusEventArgs> Focused;
        public bool Focus()
        {
            // Always raises Focused and returns true; Xamarin asks the platform and returns
            // whether focus was taken.
            Focused?.Invoke(this, new FocusEventArgs());
            return true;
        }
    }

    public class View : VisualElement
    {
        public Thickness Margin { get; set; }
        public IList<IGestureRecognizer> GestureRecognizers { get; } = new List<IGestureRecognizer>();
    }

    public interface IGestureRecognizer { }

    public class TapGestureRecognizer : Element, IGestureRecognizer
    {
        public event EventHandler Tapped;
        public void SendTapped(View sender) => Tapped?.Invoke(sender, EventArgs.Empty);
    }

    [ContentProperty("Children")]
    public class StackLayout : View
    {
        public StackLayout() { Children = new ElementCollection<View>(this); }
        public IList<View> Children { get; }
        public StackOrientation Orientation { get; set; }
        public Thickness Padding { get; set; }
    }

    [ContentProperty("Content")]
    public class ScrollView : View
    {
        View content;
        public View Content { get => content; set => content = Adopt(value); }
    }

    public class Label : View
    {
        public string Text { get; set; }
        public FontAttributes FontAttributes { get; set; }
    }

    public class Button : View
    {
        public string Text { get; set; }
        public event EventHandler Clicked;
        public void SendClicked()
        {
            if (IsEnabled) Clicked?.Invoke(this, EventArgs.Empty);
        }
    }

    public class Image : View
    {
        public string Source { get; set; }
    }

    public class BoxView : View { }

    public class InputView : View
    {
        string text;
        public string Text
        {
            get => text;
            set
            {
                if (text == value) return;
                text = value;
                // These arguments carry no text here, unlike Xamarin's OldTextValue and
                // NewTextValue.
                TextChanged?.Invoke(this, new TextChangedEventArgs());
            }
        }
        public Color TextColor { get; set; }
        public string Placeholder { get; set; }
        public event EventHandler<TextChangedEventArgs> TextChanged;
    }

    public class Entry : InputView
    {
        public bool IsPassword { get; set; }
    }

    public class Editor : InputView { }

    public class Switch : View
    {
        bool toggled;
        public bool IsToggled
        {
            get => toggled;
            set { if (toggled != value) { toggled = value; Toggled?.Invoke(this, new ToggledEventArgs()); } }
        }
        public event EventHandler<ToggledEventArgs> Toggled;
    }

    public class DatePicker : View
    {
        /// <summary>
        /// MinimumDate defaults to DateTime.MinValue and Date is never clamped to it; Xamarin has a
        /// later default minimum and coerces Date into range.
        /// </summary>
        public DateTime Date { get; set; } = DateTime.Today;
        public DateTime MinimumDate { get; set; }
    }

    public class Cell : Element { }

    [ContentProperty("View")]
    public class ViewCell : Cell
    {
        View view;
        public View View { get => view; set => view = Adopt(value); }
    }

    public class SwitchCell : Cell
    {
        bool on;
        public string Text { get; set; }
        public bool On
        {
            get => on;
            set { if (on != value) { on = value; OnChanged?.Invoke(this, new ToggledEventArgs()); } }
        }
        public event EventHandler<ToggledEventArgs> OnChanged;
    }

    [ContentProperty("Root")]
    public class TableView : View
    {
        public TableRoot Root { get; set; }
        public TableIntent Intent { get; set; }
    }

    public class TableRoot : List<TableSection> { }

    public class TableSection : List<Cell>
    {
        public string Title { get; set; }
    }

    public class DataTemplate
    {
        readonly Func<object> load;
        public DataTemplate(Func<object> loadTemplate) { load = loadTemplate; }
        public object CreateContent() => load();
    }

    public class ListView : View
    {
        IEnumerable items;
        List<Cell> cells;
        object selected;
        View header;

        public IEnumerable ItemsSource
        {
            get => items;
            set { items = value; cells = null; }
        }
        public DataTemplate ItemTemplate { get; set; }
        public View Header { get => header; set => header = Adopt(value); }
        public SeparatorVisibility SeparatorVisibility { get; set; }
        public object SelectedItem
        {
            get => selected;
            set { if (selected != value) { selected = value; ItemSelected?.Invoke(this, new SelectedItemChangedEventArgs()); } }
        }
        public event EventHandler<ItemTappedEventArgs> ItemTapped;
        public event EventHandler<SelectedItemChangedEventArgs> ItemSelected;
        public event EventHandler<ItemVisibilityEventArgs> ItemAppearing;

        // the cells shown for ItemsSource, each made from ItemTemplate and bound to its item
        public IReadOnlyList<Cell> TemplatedItems => cells ?? (cells = (items ?? new object[0]).Cast<object>().Select(item =>
        {
            // Cells are built once per ItemsSource assignment and are not rebuilt when the
            // collection changes in place, and a null ItemTemplate throws. Xamarin follows
            // INotifyCollectionChanged and, without a template, shows each item's ToString.
            var cell = (Cell)ItemTemplate.CreateContent();
            cell.BindingContext = item;
            return cell;
        }).ToList());

        public void NotifyRowTapped(int index)
        {
            var item = TemplatedItems[index].BindingContext;
            SelectedItem = item;
            ItemTapped?.Invoke(this, new ItemTappedEventArgs(item));
        }

        public void SendCellAppearing(Cell cell) => ItemAppearing?.Invoke(this, new ItemVisibilityEventArgs(cell.BindingContext));
    }

    public class ItemTappedEventArgs : EventArgs
    {
        public ItemTappedEventArgs(object item) { Item = item; }
        public object Item { get; }
    }

    public class ItemVisibilityEventArgs : EventArgs
    {
        public ItemVisibilityEventArgs(object item) { Item = item; }
        public object Item { get; }
    }

    public class SelectedItemChangedEventArgs : EventArgs { }

    public class ToggledEventArgs : EventArgs { }

    public class TextChangedEventArgs : EventArgs { }

    public class FocusEventArgs : EventArgs { }

    public interface INavigation
    {
        Task PushAsync(Page page);
        Task<Page> PopAsync();
    }

    public class Page : VisualElement
    {
        // the host's answers to the next alerts and action sheets; none: accept, and Cancel for a sheet
        public static Queue<string> Answers { get; } = new Queue<string>();

        public string Title { get; set; }
        public INavigation Navigation => this as NavigationPage ?? (Parent as Page)?.Navigation;

        protected virtual void OnAppearing() { }
        public void SendAppearing() => OnAppearing();

        public Task DisplayAlert(string title, string message, string cancel) => DisplayAlert(title, message, null, cancel);

        public Task<bool> DisplayAlert(string title, string message, string accept, string cancel)
        {
            var answer = Answers.Count > 0 ? Answers.Dequeue() : accept ?? cancel;
            Console.WriteLine($"alert {title}: {message} -> {answer}");
            return Task.FromResult(answer == accept);
        }

        public Task<string> DisplayActionSheet(string title, string cancel, string destruction, params string[] buttons)
        {
            var answer = Answers.Count > 0 ? Answers.Dequeue() : cancel;
            Console.WriteLine($"sheet {title} [{string.Join(", ", buttons)}] -> {answer}");
            return Task.FromResult(answer);
        }
    }

    [ContentProperty("Content")]
    public class ContentPage : Page
    {
        View content;
        public View Content { get => content; set => content = Adopt(value); }
    }

    public class TabbedPage : Page
    {
        Page current;
        public TabbedPage() { Children = new ElementCollection<Page>(this); }
        public IList<Page> Children { get; }
        public Color BarBackgroundColor { get; set; }
        public Page CurrentPage
        {
            get => current ?? Children.FirstOrDefault();
            // Sends Appearing even when the same page is set again, and this stub has no
            // Disappearing; Xamarin raises Disappearing on the old page.
            set { current = value; value.SendAppearing(); }
        }
        protected override void OnAppearing() => CurrentPage?.SendAppearing();
    }

    public class NavigationPage : Page, INavigation
    {
        readonly List<Page> stack = new List<Page>();

        public NavigationPage(Page root) { stack.Add(Adopt(root)); }

        public Page CurrentPage => stack[stack.Count - 1];

        /// <summary>
        /// Empty here; Xamarin stores the flag and shows or hides the bar with it.
        /// </summary>
        public static void SetHasNavigationBar(BindableObject page, bool value) { }

        protected override void OnAppearing() => CurrentPage.SendAppearing();

        public Task PushAsync(Page page)
        {
            stack.Add(Adopt(page));
            Console.WriteLine("push " + page.GetType().Name);
            page.SendAppearing();
            return Task.CompletedTask;
        }

        public Task<Page> PopAsync()
        {
            var page = CurrentPage;
            // Popping the only page empties the stack, so CurrentPage then throws; Xamarin leaves
            // the root in place and gives null.
            stack.Remove(page);
            Console.WriteLine("pop " + page.GetType().Name);
            CurrentPage.SendAppearing();
            return Task.FromResult(page);
        }
    }

    public class Application : Element
    {
        // the phone's store of properties: kept across App instances
        static readonly Dictionary<string, object> properties = new Dictionary<string, object>();

        public Application() { Current = this; }

        public static Application Current { get; set; }
        public Page MainPage { get; set; }
        public IDictionary<string, object> Properties => properties;

        protected virtual void OnStart() { }
        public void SendStart() => OnStart();
    }

    public static class DependencyService
    {
        static readonly List<Type> types = new List<Type>();
        static readonly Dictionary<Type, object> instances = new Dictionary<Type, object>();

        public static void Register<T>() where T : class
        {
            if (!types.Contains(typeof(T))) types.Add(typeof(T));
        }

        public static T Get<T>() where T : class
        {
            // Only types passed to Register are found, and the first assignable one wins; Xamarin
            // also finds types marked with its Dependency assembly attribute.
            var type = types.FirstOrDefault(typeof(T).IsAssignableFrom);
            if (type == null) return null;
            if (!instances.TryGetValue(type, out var instance)) instances[type] = instance = Activator.CreateInstance(type);
            return (T)instance;
        }
    }

    public static class Device
    {
        public static void OpenUri(Uri uri) => Console.WriteLine("open " + uri);

        // runs the host's action on the phone's main thread and returns when the work it started is done
        public static void Run(Action action) => new MainThread().Run(action);
    }
}
