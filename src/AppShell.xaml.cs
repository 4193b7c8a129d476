/*
 * The app's Shell, built only from its XAML by InitializeComponent.
 */
using Xamarin.Forms;

namespace MyMaths
{
    public partial class AppShell : Shell
    {
        public AppShell()
        {
            InitializeComponent();
        }
    }
}
