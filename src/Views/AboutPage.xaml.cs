/*
 * Code-behind for a page that sets the thread's UI culture to the installed one, then builds its
 * XAML view.
 */
using MyMaths.Resources;
using MyMaths.ViewModels;
using System.Threading;
using Xamarin.Forms;

namespace MyMaths.Views
{
    public partial class AboutPage : ContentPage
    {
        public AboutPage()
        {
            // Must precede InitializeComponent so resource lookups made while loading the XAML use
            // this culture.
            Thread.CurrentThread.CurrentUICulture = System.Globalization.CultureInfo.InstalledUICulture;
            InitializeComponent();
        }
    }
}
