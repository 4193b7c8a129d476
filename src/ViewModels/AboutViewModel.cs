/*
 * Sets up a command that navigates the Shell to the BoardPage route. The constructor runs that
 * command at once when the data store already holds items.
 */
using System;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;

using MyMaths.Views;
using MyMaths.Models;

namespace MyMaths.ViewModels
{
    public class AboutViewModel : BaseViewModel
    {
        public AboutViewModel()
        {
            StartNowCommand = new Command(async () => await Shell.Current.GoToAsync("//BoardPage"));

            if (App.DataStore.Items.Count > 0)
            {
                StartNowCommand.Execute(null);
            }
        }

        public ICommand StartNowCommand { get; }
    }
}
