// Stand-in for Xamarin.Forms, with only the members that MyMaths' code and XAML use. Pages are made,
// bound and navigated for real; there is no renderer: the console host (stubs/Host) shows the page.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Input;

namespace Xamarin.Forms
{
    /// <summary>
    /// Pages are built as trees whose binding context flows down through Adopt, and each Binding
    /// copies a dotted property path from that context onto a target property by reflection,
    /// writing back when Entry.Text or Picker.SelectedIndex change.
    /// </summary>
    public class BindableObject
    {
        object bindingContext;
        bool ownContext;
        readonly List<BindableObject> children = new List<BindableObject>();
        readonly List<Binding> bindings = new List<Binding>();
        internal readonly Dictionary<string, object> Names = new Dictionary<string, object>();

        // Flows from parent to children, unless a child has its own.
        public object BindingContext
        {
            get => bindingContext;
            set { ownContext = true; SetContext(value); }
        }

        void SetContext(object value)
        {
            bindingContext = value;
            bindings.ForEach(binding => binding.Attach(value));
            children.Where(child => !child.ownContext).ToList().ForEach(child => child.SetContext(value));
        }

        internal void Adopt(BindableObject child)
        {
            children.Add(child);
            if (!child.ownContext)
                child.SetContext(bindingContext);
        }

        internal void SetBinding(PropertyInfo property, string path)
        {
            var binding = new Binding(this, property, path);
            bindings.Add(binding);
            binding.Attach(bindingContext);
        }

        // Entry.Text and Picker.SelectedIndex announce their changes: their bindings are two-way.
        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            bindings.Where(binding => binding.Property.Name == propertyName).ToList().ForEach(binding => binding.WriteBack());
        }
    }

    class Binding
    {
        readonly BindableObject target;
        internal readonly PropertyInfo Property;
        readonly string[] path;
        object source;
        bool applying;

        internal Binding(BindableObject target, PropertyInfo property, string path)
        {
            this.target = target;
            Property = property;
            this.path = path.Split('.');
        }

        internal void Attach(object context)
        {
            if (source is INotifyPropertyChanged old)
                old.PropertyChanged -= SourceChanged;
            source = context;
            if (source is INotifyPropertyChanged notifying)
                notifying.PropertyChanged += SourceChanged;
            Apply();
        }

        void SourceChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only a change named for the path's first part, or an unnamed change, reapplies the
            // binding here, whereas Xamarin.Forms also follows changes on the later parts of a
            // dotted path.
            if (string.IsNullOrEmpty(e.PropertyName) || e.PropertyName == path[0])
                Apply();
        }

        static object Walk(object from, IEnumerable<string> names) =>
            names.Aggregate(from, (owner, name) => owner?.GetType().GetProperty(name)?.GetValue(owner));

        void Apply()
        {
            if (source == null)
                return;
            applying = true;
            Property.SetValue(target, Convert(Walk(source, path), Property.PropertyType));
            applying = false;
        }

        internal void WriteBack()
        {
            var owner = applying ? null : Walk(source, path.Take(path.Length - 1));
            var property = owner?.GetType().GetProperty(path.Last());
            if (property?.CanWrite == true)
                property.SetValue(owner, Convert(Property.GetValue(target), property.PropertyType));
        }

        internal static object Convert(object value, Type type) =>
            value == null || type.IsInstanceOfType(value) ? value
            : type == typeof(string) ? System.Convert.ToString(value)
            : System.Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
    }

    public class VisualElement : BindableObject
    {
        public bool IsVisible { get; set; } = true;
        public double Opacity { get; set; } = 1;

        // Done at once: there is nothing to animate.
        public Task<bool> FadeTo(double opacity, uint length = 250)
        {
            Opacity = opacity;
            return Task.FromResult(true);
        }
    }

    public class View : VisualElement
    {
    }

    public class Layout : View
    {
        public IList<View> Children { get; } = new List<View>();
    }

    public class StackLayout : Layout
    {
    }

    public class Grid : Layout
    {
    }

    public class ContentView : View
    {
        public View Content { get; set; }
    }

    public class ScrollView : View
    {
        public View Content { get; set; }
    }

    public class Image : View
    {
    }

    public class Label : View
    {
        public string Text { get; set; }
    }

    public class Entry : View
    {
        string text;

        public string Text
        {
            get => text;
            set { text = value; OnPropertyChanged(); }
        }
    }

    public class Button : View
    {
        public string Text { get; set; }
        public ICommand Command { get; set; }
        public event EventHandler Clicked;

        public void SendClicked()
        {
            Command?.Execute(null);
            Clicked?.Invoke(this, EventArgs.Empty);
        }
    }

    public class Picker : View
    {
        int selectedIndex = -1;

        public IList<string> Items { get; } = new List<string>();
        public event EventHandler SelectedIndexChanged;

        public int SelectedIndex
        {
            get => selectedIndex;
            set
            {
                if (selectedIndex == value)
                    return;
                // Any value is kept here, with no check against Items, whereas Xamarin.Forms
                // coerces SelectedIndex into the range -1 to Items.Count - 1.
                selectedIndex = value;
                OnPropertyChanged();
                SelectedIndexChanged?.Invoke(this, EventArgs.Empty);
            }
        }
    }

    public class ResourceDictionary : Dictionary<string, object>
    {
    }

    public class Page : VisualElement
    {
        INavigation navigation;

        public string Title { get; set; }
        public ResourceDictionary Resources { get; set; } = new ResourceDictionary();

        public INavigation Navigation
        {
            get => navigation ?? (navigation = new PageStack(this));
            internal set => navigation = value;
        }

        protected virtual void OnAppearing()
        {
        }

        internal void SendAppearing() => OnAppearing();

        // Answered at once: the title, message and button are printed.
        public Task DisplayAlert(string title, string message, string cancel)
        {
            Console.WriteLine($"[{title}] {message} [{cancel}]");
            return Task.CompletedTask;
        }
    }

    public class ContentPage : Page
    {
        public View Content { get; set; }
    }

    public interface INavigation
    {
        IReadOnlyList<Page> NavigationStack { get; }
        Task PushAsync(Page page);
        Task<Page> PopAsync();
    }

    class PageStack : INavigation
    {
        readonly List<Page> pages = new List<Page>();

        internal PageStack(Page root) => pages.Add(root);

        public IReadOnlyList<Page> NavigationStack => pages;

        public Task PushAsync(Page page)
        {
            pages.Add(page);
            page.Navigation = this;
            page.SendAppearing();
            return Task.CompletedTask;
        }

        public Task<Page> PopAsync()
        {
            var page = pages.Last();
            pages.Remove(page);
            pages.Last().SendAppearing();
            return Task.FromResult(page);
        }
    }

    public class DataTemplate
    {
        readonly Type type;

        public DataTemplate(Type type) => this.type = type;

        public object CreateContent() => Activator.CreateInstance(type);
    }

    public class ShellContent : BindableObject
    {
        public string Route { get; set; }
        public string Title { get; set; }
        public DataTemplate ContentTemplate { get; set; }
        internal Page Page;
    }

    public class Shell : Page
    {
        public static Shell Current => Application.Current?.MainPage as Shell;

        ShellContent currentItem;

        public IList<ShellContent> Items { get; } = new List<ShellContent>();
        public Page CurrentPage => currentItem?.Page?.Navigation.NavigationStack.Last();

        public Task GoToAsync(string route)
        {
            // Only an absolute route, two slashes plus an item's Route, is matched here, whereas
            // Xamarin.Forms Shell also takes relative routes and query strings.
            Show(Items.First(item => "//" + item.Route == route));
            return Task.CompletedTask;
        }

        // The shell opens on its first item.
        protected override void OnAppearing()
        {
            if (currentItem == null)
                Show(Items[0]);
        }

        // A page is made from its template when it first shows; while it is made, it may go elsewhere.
        void Show(ShellContent item)
        {
            currentItem = item;
            item.Page = item.Page ?? (Page)item.ContentTemplate.CreateContent();
            if (currentItem == item)
                CurrentPage.SendAppearing();
        }
    }

    public class Application : BindableObject
    {
        Page mainPage;

        public Application() => Current = this;

        public static Application Current { get; set; }
        public ResourceDictionary Resources { get; set; } = new ResourceDictionary();

        // With no renderer, the main page shows as soon as it is set.
        public Page MainPage
        {
            get => mainPage;
            set { mainPage = value; value.SendAppearing(); }
        }
    }

    public class Command : ICommand
    {
        readonly Action execute;

        public Command(Action execute) => this.execute = execute;

        public event EventHandler CanExecuteChanged { add { } remove { } }

        public bool CanExecute(object parameter) => true;

        public void Execute(object parameter) => execute();
    }

    public static class DependencyService
    {
        static readonly Dictionary<Type, object> services = new Dictionary<Type, object>();

        public static void RegisterSingleton<T>(T service) where T : class => services[typeof(T)] = service;

        public static T Get<T>() where T : class => services.TryGetValue(typeof(T), out var service) ? (T)service : null;
    }

    public static class NameScopeExtensions
    {
        /// <summary>
        /// A name that is not registered throws KeyNotFoundException here, unlike Xamarin.Forms,
        /// which gives null.
        /// </summary>
        public static T FindByName<T>(this BindableObject element, string name) => (T)element.Names[name];
    }
}
