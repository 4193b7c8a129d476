/*
 * Start-screen code-behind: a BoardViewModel becomes the binding context, fills both pickers and
 * is told of each appearance, while two buttons open a GamePage in challenge or zombie mode.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using MyMaths.ViewModels;
using MyMaths.Models;

namespace MyMaths.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class BoardPage : ContentPage
	{
		BoardViewModel _viewModel;
		public BoardPage ()
		{
			// Set before InitializeComponent so that culture-dependent lookups made while the XAML
			// loads use the installed UI culture.
			System.Threading.Thread.CurrentThread.CurrentUICulture = System.Globalization.CultureInfo.InstalledUICulture;
			InitializeComponent ();	
			BindingContext = _viewModel =  new BoardViewModel();		
			_viewModel.InitProfileClassPicker (ProfileClassPicker);
			_viewModel.InitProfileLevelPicker (ProfileLevelPicker);							
		}

		protected override void OnAppearing ()
		{
			base.OnAppearing ();
			_viewModel.OnAppearing ();  
		}

		void ChallengeButton_Clicked (object sender, EventArgs e)
		{
			// Called before GamePage is constructed; zombie mode skips this step.
			App.DataStore.StartChallenge ();
			Navigation.PushAsync(new GamePage(PlayMode.Challenge));
		}
		void ZombieButton_Clicked (object sender, EventArgs e){			
			Navigation.PushAsync(new GamePage(PlayMode.Zombie));
		}

		void ProfileClassPicker_SelectedIndexChanged (object sender, EventArgs e)
		{

		}

		void ProfileLevelPicker_SelectedIndexChanged (object sender, EventArgs e)
		{

		}
	}
}
