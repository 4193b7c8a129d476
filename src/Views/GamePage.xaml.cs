namespace MyMaths.Views {
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;
    
    
    [Xamarin.Forms.Xaml.XamlCompilationAttribute(Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class GamePage : Xamarin.Forms.ContentPage {
        
        private MyMaths.Models.PlayMode Mode;
        
        private MyMaths.ViewModels.GameViewModel viewModel;
        
        private void ResetContext() {
            this.BindingContext = viewModel = new MyMaths.ViewModels.GameViewModel(Mode);
            Task.Run(async () => await App.DataStore.AddAsync(viewModel.Equation));
        }

        public GamePage(MyMaths.Models.PlayMode mode = MyMaths.Models.PlayMode.Challenge) {
            System.Threading.Thread.CurrentThread.CurrentUICulture = System.Globalization.CultureInfo.InstalledUICulture;
            this.Mode = mode;
            this.InitializeComponent();
            this.ResetContext();
            this.WrongMarkImage.IsVisible = false;
            this.RightMarkImage.IsVisible = false;
        }
        
        private async void Button_Clicked(object sender, System.EventArgs e) {
            Button s = ((Button)(sender));
            viewModel.Validate(Convert.ToDecimal(s.Text));
            try {
                Microsoft.AppCenter.Analytics.Analytics.TrackEvent($"{Mode}", new System.Collections.Generic.Dictionary<string, string> {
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
                await RightMarkImage.FadeTo(0, length: 1000);
                App.DataStore.MarkRight(Mode);
            } else {
                RightMarkImage.IsVisible = false;
                WrongMarkImage.IsVisible = true;
                WrongMarkImage.Opacity = 1;
                await WrongMarkImage.FadeTo(0, length: 1000);
                App.DataStore.MarkWrong(Mode);
            }
            if (Mode == MyMaths.Models.PlayMode.Challenge && App.DataStore.IsChallengeFinished()) {
                App.DataStore.FinishChallenge();
                await DisplayAlert(viewModel.ChallengeTitle, viewModel.ChallengeMessage, MyMaths.Resources.AppResources.GameOKButtonText);
                await Navigation.PopAsync();
            }
            ResetContext();
        }
    }
}
