/*
 * Runs one arithmetic game screen where tapping an answer button checks the current equation,
 * reports it to App Center analytics, flashes a right or wrong mark, and records the outcome in
 * the app data store by play mode. ResetContext then binds a fresh GameViewModel, so every tap
 * ends with a new equation. In Challenge mode the store decides when the run ends.
 */
namespace MyMaths.Views {
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;
    using Microsoft.AppCenter.Analytics;
    using MyMaths.Models;
    using MyMaths.Resources;
    using MyMaths.ViewModels;
    
    
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GamePage : ContentPage {
        
        /// <summary>
        /// Set once in the constructor and used for every new view model and every store call.
        /// </summary>
        private PlayMode Mode;
        
        private GameViewModel viewModel;
        
        private void ResetContext() {
            // The field and BindingContext get the same instance, so the bindings and the click
            // handler read the same equation.
            BindingContext = viewModel = new GameViewModel(Mode);
            // The save is not awaited, so the page goes on before the store has finished the
            // write.
            Task.Run(async () => await App.DataStore.AddAsync(viewModel.Equation));
        }

        public GamePage(PlayMode mode = PlayMode.Challenge) {
            System.Threading.Thread.CurrentThread.CurrentUICulture = System.Globalization.CultureInfo.InstalledUICulture;
            Mode = mode;
            InitializeComponent();
            ResetContext();
            WrongMarkImage.IsVisible = false;
            RightMarkImage.IsVisible = false;
        }
        
        /// <summary>
        /// The button text must parse as a decimal under the current culture, or Convert.ToDecimal
        /// throws.
        /// </summary>
        private async void Button_Clicked(object sender, EventArgs e) {
            Button button = (Button)sender;
            viewModel.Validate(Convert.ToDecimal(button.Text));
            // Analytics failures are swallowed so that scoring still goes ahead.
            try {
                Analytics.TrackEvent($"{Mode}", new Dictionary<string, string> {
                        { "Device", viewModel.Equation.Device },
                        { "Profile", viewModel.Equation.Profile },
                        { "Number1", $"{viewModel.Equation.Number1}" },
                        { "Number2", $"{viewModel.Equation.Number2}" },
                        { "Number3", $"{viewModel.Equation.Number3}" },
                        { "Result", $"{viewModel.Equation.Result}" },
                        { "Answer", $"{viewModel.Equation.Answer}" },
                        { "Timespan", $"{viewModel.Equation.Timespan.TotalSeconds}" }
                });
            } catch {
            }
            if (viewModel.Equation.IsCorrect) {
                WrongMarkImage.IsVisible = false;
                RightMarkImage.IsVisible = true;
                RightMarkImage.Opacity = 1;
                // The result reaches the store only after the one-second fade ends.
                await RightMarkImage.FadeTo(0, length: 1000);
                App.DataStore.MarkRight(Mode);
            } else {
                RightMarkImage.IsVisible = false;
                WrongMarkImage.IsVisible = true;
                WrongMarkImage.Opacity = 1;
                await WrongMarkImage.FadeTo(0, length: 1000);
                App.DataStore.MarkWrong(Mode);
            }
            if (Mode == PlayMode.Challenge && App.DataStore.IsChallengeFinished()) {
                App.DataStore.FinishChallenge();
                await DisplayAlert(viewModel.ChallengeTitle, viewModel.ChallengeMessage, AppResources.GameOKButtonText);
                await Navigation.PopAsync();
            }
            // This also runs after a finished challenge pops the page.
            ResetContext();
        }
    }
}
