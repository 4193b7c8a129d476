// Stand-in for MyMaths' Android head (MainActivity): it creates the App as LoadApplication(new App()) would,
// prints the page now shown instead of drawing it, and takes taps and typing from standard input.
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace MyMaths.Host
{
    public static class Program
    {
        public static void Main()
        {
            new App();
            Console.WriteLine("A number taps that button; a number and a value types into that entry or picks that item; back; q quits.");
            while (true)
            {
                var page = Shell.Current.CurrentPage;
                var views = Shown(page);
                Console.WriteLine($"\n== {page.Title} ==");
                for (var i = 0; i < views.Count; i++)
                    Console.WriteLine($"{i + 1}. {Describe(views[i])}");
                Console.Write("> ");
                var line = Console.ReadLine()?.Trim();
                if (line == null || line == "q")
                    return;
                var words = line.Split(' ', 2);
                if (line == "back")
                {
                    if (page.Navigation.NavigationStack.Count > 1)
                        page.Navigation.PopAsync();
                }
                else if (!int.TryParse(words[0], out var number) || number < 1 || number > views.Count)
                    Console.WriteLine($"No {words[0]} on this page.");
                else if (views[number - 1] is Button button)
                    button.SendClicked();
                else if (views[number - 1] is Entry entry && words.Length == 2)
                    entry.Text = words[1];
                else if (views[number - 1] is Picker picker && picker.Items.Contains(words.Last()))
                    picker.SelectedIndex = picker.Items.IndexOf(words.Last());
                else
                    Console.WriteLine($"{number} takes no such value.");
            }
        }

        // The views of a page that a person would see, in the page's order.
        public static List<View> Shown(Page page) => Walk(((ContentPage)page).Content).ToList();

        static IEnumerable<View> Walk(View view) => view == null || !view.IsVisible || view.Opacity == 0 ? Enumerable.Empty<View>() : view switch
        {
            Layout layout => layout.Children.SelectMany(Walk),
            ScrollView scroll => Walk(scroll.Content),
            ContentView content => Walk(content.Content),
            Image => Enumerable.Empty<View>(),
            _ => new[] { view }
        };

        static string Describe(View view) => view switch
        {
            Entry entry => $"[{entry.Text}]",
            Picker picker => $"<{(picker.SelectedIndex >= 0 && picker.SelectedIndex < picker.Items.Count ? picker.Items[picker.SelectedIndex] : "")}> of {string.Join(" ", picker.Items)}",
            Button button => $"({button.Text})",
            Label label => label.Text,
            _ => ""
        };
    }
}
