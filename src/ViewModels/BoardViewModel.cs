/*
 * Exposes the player's profile and play statistics for the board page as pass-through properties
 * over App.DataStore, keeping no state of its own. Because these getters raise no notifications
 * themselves, OnAppearing re-announces them so bindings read fresh values. The two Init methods
 * fill the class and level pickers with fixed choices.
 */
using Xamarin.Forms;

using MyMaths.Models;
using MyMaths.Views;
using MyMaths.Resources;

namespace MyMaths.ViewModels
{
    public class BoardViewModel : BaseViewModel
    {
        public string ProfileName
        {
            get => App.DataStore.ProfileName;
            set => App.DataStore.ProfileName = value;
        }

        /// <summary>
        /// Converts between the int a view binds to and the Class enum by plain casts in both
        /// directions, so the int is the enum's underlying value; ProfileLevel does the same with
        /// Level.
        /// </summary>
        public int ProfileClass
        {
            get => (int)App.DataStore.ProfileClass;
            set => App.DataStore.ProfileClass = (Class)value;
        }

        public int ProfileLevel
        {
            get => (int)App.DataStore.ProfileLevel;
            set => App.DataStore.ProfileLevel = (Level)value;
        }

        public int TotalPlays => App.DataStore.TotalPlaysCount;

        public int RightAnswers => App.DataStore.RightAnswersCount;

        public int WrongAnswers => App.DataStore.WrongAnswersCount;

        public int ChallengePlays => App.DataStore.ChallengeCount;

        public int ChallengeRight => App.DataStore.ChallengeRight;

        public int ChallengeWrong => App.DataStore.ChallengeWrong;

        public BoardViewModel()
        {
            
        }

        public void OnAppearing()
        {
            // ProfileName is left out of this list, so no change notification is raised for it
            // here.
            OnPropertyChanged("ProfileClass");
            OnPropertyChanged("ProfileLevel");
            OnPropertyChanged("TotalPlays");
            OnPropertyChanged("RightAnswers");
            OnPropertyChanged("WrongAnswers");
            OnPropertyChanged("ChallengePlays");
            OnPropertyChanged("ChallengeRight");
            OnPropertyChanged("ChallengeWrong");
        }

        public void InitProfileClassPicker(Picker picker)
        {
            if (picker == null)
                return;

            // Cleared first so repeated calls don't duplicate entries; a null picker is ignored
            // above.
            picker.Items.Clear();
            picker.Items.Add("1");
            picker.Items.Add("2");
        }

        public void InitProfileLevelPicker(Picker picker)
        {
            if (picker == null)
                return;

            picker.Items.Clear();
            picker.Items.Add("1");
            picker.Items.Add("2");
            picker.Items.Add("3");
            picker.Items.Add("4");
            picker.Items.Add("5");
            picker.Items.Add("6");
            picker.Items.Add("7");
            picker.Items.Add("8");
            picker.Items.Add("9");
            picker.Items.Add("10");
        }
    }
}
