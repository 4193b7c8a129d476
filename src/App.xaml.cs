/*
 * Starts the app: builds one DataStore and initialises it. It then exposes that store both as the
 * static App.DataStore and as the registered IDataStore<Equation> singleton, and finally shows the
 * AppShell. Each new App replaces the static store.
 */
using System;
using Xamarin.Forms;
using MyMaths.Models;
using MyMaths.Services;

namespace MyMaths
{
    public partial class App : Application
    {
        public static DataStore DataStore { get; private set; }
        public static string DeviceID => Environment.MachineName;
        public static Random Random { get; } = new Random();

        public App()
        {
            InitializeComponent();

            DataStore = new DataStore();
            DataStore.Init();
            DependencyService.RegisterSingleton<IDataStore<Equation>>(DataStore);

            MainPage = new AppShell();
        }
    }
}
