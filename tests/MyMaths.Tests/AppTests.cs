/*
 * Drives the app end to end as a player would, through the host's view walker. A test starts App
 * on a temporary data folder, taps buttons, types into entries and picks items. It then checks the
 * current Shell page, the shared DataStore and the saved JSON file. App.DataStore and
 * Shell.Current are static, so every start replaces the previous app, and test parallelization is
 * disabled so no two tests touch that state at once. Views are found by type and position in
 * Program.Shown, so the indexes below follow each page's layout order.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using MyMaths.Host;
using MyMaths.Models;
using MyMaths.Services;
using MyMaths.ViewModels;
using MyMaths.Views;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MyMaths.Tests
{
    // Each test starts the App as the host does, on a data folder of its own.
    public class AppTests
    {
        /// <summary>
        /// With no folder, a fresh empty temporary folder is used. Passing an earlier test's folder
        /// restarts the app on the data saved there. The folder is set before new App because the
        /// constructor builds and initialises the store.
        /// </summary>
        static void Start(string folder = null)
        {
            FileSystem.AppDataDirectory = folder ?? Directory.CreateTempSubdirectory().FullName;
            new App();
        }

        /// <summary>
        /// Re-read on each use, so it follows every navigation.
        /// </summary>
        static Page Shown => Shell.Current.CurrentPage;

        /// <summary>
        /// Returns the index-th visible view of type T in walk order, so View&lt;Picker&gt;(1) is
        /// the second visible picker. ElementAt throws when the page has fewer.
        /// </summary>
        static T View<T>(int index = 0) where T : View => Program.Shown(Shown).OfType<T>().ElementAt(index);

        /// <summary>
        /// The first button on the About page opens the BoardPage, as PlayOpensTheBoard checks.
        /// </summary>
        static void Board()
        {
            Start();
            View<Button>().SendClicked();
        }

        // GamePage stores each new equation off the UI thread: wait for it.
        static void Play(Button button)
        {
            // The count is read before the click, so the wait below only ends once this tap's
            // equation is stored.
            var count = App.DataStore.Items.Count;
            button.SendClicked();
            // SpinUntil gives up after 5000 ms and returns false, which fails the test instead of
            // hanging it.
            Assert.True(SpinWait.SpinUntil(() => App.DataStore.Items.Count > count, 5000));
        }

        static void Answer(bool right)
        {
            // Relies on the current page's BindingContext being the GameViewModel.
            var result = ((GameViewModel)Shown.BindingContext).Equation.Result.ToString();
            // Right picks the button whose text equals the result; wrong picks the first that
            // differs. For example, with result 2 and right false, the first button not labelled
            // "2" is tapped.
            Play(Program.Shown(Shown).OfType<Button>().First(button => (button.Text == result) == right));
        }

        [Fact]
        public void StartOnAnEmptyFolderShowsTheAboutPageForPlayer1()
        {
            Start();

            Assert.IsType<AboutPage>(Shown);
            Assert.Equal("About", Shown.Title);
            // Index 3 is the fourth visible label on the About page.
            Assert.Equal("Welcome to MyMaths!", View<Label>(3).Text);
            Assert.Equal("Player1", App.DataStore.ProfileName);
        }

        [Fact]
        public void PlayOpensTheBoard()
        {
            Board();

            Assert.IsType<BoardPage>(Shown);
            Assert.Equal("Player1", View<Entry>().Text);
            Assert.Equal(new[] { "1", "2" }, View<Picker>(0).Items);
            Assert.Equal(10, View<Picker>(1).Items.Count);
        }

        [Fact]
        public void LevelPickedOnTheBoardIsSaved()
        {
            Board();

            View<Picker>(1).SelectedIndex = 2;

            Assert.Equal(Level.Three, App.DataStore.ProfileLevel);
            // Index 2 is the third item, Level.Three, and it is written to DataStore.json as the
            // number 2.
            Assert.Contains("\"Level\":2", File.ReadAllText(Path.Combine(FileSystem.AppDataDirectory, "DataStore.json")));
        }

        [Fact]
        public async Task NextStartReadsBackSavedPlayAndShowsTheBoard()
        {
            Board();
            View<Entry>().Text = "Ann";
            App.DataStore.MarkRight(PlayMode.Zombie);
            await App.DataStore.AddAsync(new Equation { Id = 1, Number1 = 1, Number2 = 1, Result = 2 });

            // This restarts on the same folder, so the name, the score and the stored equation
            // must all come back from disk.
            Start(FileSystem.AppDataDirectory);

            Assert.IsType<BoardPage>(Shown);
            Assert.Equal("Ann", View<Entry>().Text);
            Assert.Equal("1", View<Entry>(1).Text);
            Assert.Equal(2, App.DataStore.Items.Single().Result);
        }

        [Fact]
        public async Task StoreCallsActOnItsList()
        {
            Start();
            var store = DependencyService.Get<IDataStore<Equation>>();
            await store.AddAsync(new Equation { Id = 1 });
            await store.AddAsync(new Equation { Id = 2 });

            await store.UpdateAsync(new Equation { Id = 1, Answer = 5 });
            await store.DeleteAsync(2);

            Assert.Equal(5, (await store.GetAsync(1)).Answer);
            Assert.Null(await store.GetAsync(2));
            // The service and App.DataStore are one object, so GetAsync() hands back the very list
            // App.DataStore.Items holds.
            Assert.Same(App.DataStore.Items, await store.GetAsync());
            Assert.Single(App.DataStore.Items);
        }

        [Fact]
        public void TenRightAnswersLevelUpAndShowTheBoard()
        {
            Board();
            var output = new StringWriter();
            var console = Console.Out;
            // The alert text is captured from standard output. Restoring it in finally keeps later
            // tests off this writer even when an assertion fails.
            Console.SetOut(output);
            try
            {
                // The first button starts the ten-game challenge, whose title counts the games.
                Play(View<Button>(0));
                for (var game = 1; game <= 10; game++)
                {
                    Assert.Equal($"Game {game} / 10", Shown.Title);
                    Answer(right: true);
                }
            }
            finally
            {
                Console.SetOut(console);
            }

            Assert.Contains("[Congratulations on your new level] You have won as many as 10 correct answers out of 10 [OK]", output.ToString());
            Assert.IsType<BoardPage>(Shown);
            // After ten right answers, the level picker moves from "1" to "2".
            Assert.Equal("2", View<Picker>(1).Items[View<Picker>(1).SelectedIndex]);
            // Skip(1) drops the name entry, leaving the score entries in page order.
            Assert.Equal(new[] { "10", "1", "10", "10", "0", "0" }, Program.Shown(Shown).OfType<Entry>().Skip(1).Select(entry => entry.Text));
        }

        [Fact]
        public void ZombieAnswersCountOutsideTheChallenge()
        {
            Board();
            // The second button starts zombie mode, which has no game counter and goes on after a
            // wrong answer.
            Play(View<Button>(1));

            Answer(right: true);
            Answer(right: false);

            Assert.IsType<GamePage>(Shown);
            Assert.Equal("Game", Shown.Title);
            Shown.Navigation.PopAsync();
            Assert.Equal(new[] { "2", "0", "1", "0", "1", "0" }, Program.Shown(Shown).OfType<Entry>().Skip(1).Select(entry => entry.Text));
        }

        [Fact]
        public void ChallengeLevelsUpWithEightRightAndTheClassAfterLevelTen()
        {
            Start();

            (Class, Level, bool, bool) Finish(Class @class, Level level, int right)
            {
                // Finish sets the class and level, records `right` correct marks and then wrong
                // ones up to ten, and returns the resulting class, level and both flags.
                App.DataStore.ProfileClass = @class;
                App.DataStore.ProfileLevel = level;
                App.DataStore.StartChallenge();
                for (var play = 0; play < 10; play++)
                {
                    if (play < right)
                        App.DataStore.MarkRight(PlayMode.Challenge);
                    else
                        App.DataStore.MarkWrong(PlayMode.Challenge);
                }
                Assert.True(App.DataStore.IsChallengeFinished());
                App.DataStore.FinishChallenge();
                return (App.DataStore.ProfileClass, App.DataStore.ProfileLevel, App.DataStore.ClassUp, App.DataStore.LevelUp);
            }

            // 8 of 10 raises Level.One to Two, and 7 leaves it. With 10 right at Level.Ten,
            // Class.One becomes Class.Two at Level.One. Class.Two at Level.Ten stays where it is.
            Assert.Equal((Class.One, Level.Two, false, true), Finish(Class.One, Level.One, 8));
            Assert.Equal((Class.One, Level.One, false, false), Finish(Class.One, Level.One, 7));
            Assert.Equal((Class.Two, Level.One, true, false), Finish(Class.One, Level.Ten, 10));
            Assert.Equal((Class.Two, Level.Ten, false, false), Finish(Class.Two, Level.Ten, 10));
        }

        [Fact]
        public void OneAnswerIsTheSumAndValidateMarksIt()
        {
            Start();
            App.DataStore.ProfileClass = Class.Two;
            App.DataStore.ProfileLevel = Level.Ten;
            // The view model is built directly, with no page, and reads class and level from
            // App.DataStore.
            var game = new GameViewModel(PlayMode.Zombie);
            var answers = new[] { game.Answer1, game.Answer2, game.Answer3, game.Answer4, game.Answer5, game.Answer6 };

            Assert.Equal(game.Equation.Number1 + game.Equation.Number2, game.Equation.Result);
            // Exactly one of the six answers matches the sum.
            Assert.Single(answers, answer => answer == game.Equation.Result.ToString());
            game.Validate(game.Equation.Result);
            Assert.True(game.Equation.IsCorrect);
            // Validate can run again on the same equation, and a wrong value clears IsCorrect.
            game.Validate(Convert.ToDecimal(answers.First(answer => answer != game.Equation.Result.ToString())));
            Assert.False(game.Equation.IsCorrect);

            // At class 1 level 1 both numbers are 1: the six answers still differ.
            App.DataStore.ProfileClass = Class.One;
            App.DataStore.ProfileLevel = Level.One;
            // The answers are drawn at random, so ten games are checked rather than one.
            for (var play = 0; play < 10; play++)
            {
                game = new GameViewModel(PlayMode.Zombie);
                Assert.Equal(6, new[] { game.Answer1, game.Answer2, game.Answer3, game.Answer4, game.Answer5, game.Answer6 }.Distinct().Count());
            }
        }
    }
}
