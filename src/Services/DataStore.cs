/*
 * Keeps all equations and player profiles in memory and persists them by serializing this whole
 * object to one JSON file in the app data directory. Init must run first: Load restores Items,
 * Profiles and CurrentProfile from the file or starts with empty lists, then a default profile is
 * added if none exists. Every profile accessor indexes Profiles with CurrentProfile. A challenge
 * runs as StartChallenge, then MarkRight or MarkWrong per answer until IsChallengeFinished, then
 * FinishChallenge. Equation changes and Class or Level changes save at once; counter changes reach
 * the file only with a later save.
 */
using Newtonsoft.Json;
using System;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.IO;
using Xamarin.Essentials;
using MyMaths.Models;
using System.Linq;

namespace MyMaths.Services
{
    public class DataStore : IDataStore<Equation>
    {
        string targetFile = Path.Combine(FileSystem.AppDataDirectory, "DataStore.json");

        public List<Equation> Items;
        public List<Profile> Profiles;
        /// <summary>
        /// Index into Profiles. If loading fails it keeps its current value, 0 on a fresh instance,
        /// which matches the single profile Init adds.
        /// </summary>
        public int CurrentProfile { get; set; }

        public int TotalPlaysCount => Profiles[CurrentProfile].Total;
        public int RightAnswersCount => Profiles[CurrentProfile].Right;
        public int WrongAnswersCount => Profiles[CurrentProfile].Wrong;
        public int CurrentPlaysCount => Profiles[CurrentProfile].CurrentTotal;
        public int CurrentRightCount => Profiles[CurrentProfile].CurrentRight;
        public int CurrentWrongCount => Profiles[CurrentProfile].CurrentWrong;

        public int ChallengeCount => Profiles[CurrentProfile].ChallengeCount;
        public int ChallengeRight => Profiles[CurrentProfile].ChallengeRight;
        public int ChallengeWrong => Profiles[CurrentProfile].ChallengeWrong;

        public string ProfileName { 
            get => Profiles[CurrentProfile].Name;
            set => Profiles[CurrentProfile].Name = value;
        }

        /// <summary>
        /// The setter writes the file only when the value actually changes, so assigning the same
        /// class again costs no save.
        /// </summary>
        public Class ProfileClass { 
            get => Profiles[CurrentProfile].Class;
            set {
                if (Profiles[CurrentProfile].Class != value) {
                    Profiles[CurrentProfile].Class = value;
                    Save();
                }
            }
        }
        
        public Level ProfileLevel { 
            get => Profiles[CurrentProfile].Level;
            set {
                if (Profiles[CurrentProfile].Level != value) {
                    Profiles[CurrentProfile].Level = value;
                    Save();
                }
            }}
        
        public TimeSpan PlayTime { 
            get => Profiles[CurrentProfile].PlayTime;
            set => Profiles[CurrentProfile].PlayTime = value;
        }

        /// <summary>
        /// Writes the whole store, including public fields and readable properties, over the
        /// previous file. Any exception is printed and swallowed, so callers cannot tell whether
        /// the write succeeded.
        /// </summary>
        void Save()
        {
            try
            {
                var json = Json(this);
                File.WriteAllText(targetFile, json);
            }
            catch(Exception e)
            {
                Console.WriteLine(e.Message);
            }
        }

        /// <summary>
        /// A missing or unreadable file lands in the catch and leaves empty lists. A blank file
        /// makes Json&lt;T&gt; return null, so reading data.Items throws and the same empty
        /// fallback applies.
        /// </summary>
        void Load()
        {
            try
            {
                var json = File.ReadAllText(targetFile);
                var data = (DataStore) Json<DataStore>(json);

                Items = data.Items;
                Profiles = data.Profiles;
                CurrentProfile = data.CurrentProfile;
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);

                Items = new List<Equation>();
                Profiles = new List<Profile>();
            }
        }

        /// <summary>
        /// With Profiles empty, Count + 1 is 1, so the first profile is named "Player1".
        /// </summary>
        public void Init()
        {
            Load();
            if(Profiles.Count == 0)
            {
                Profiles.Add(new Profile() { Name = string.Format("Player{0}", Profiles.Count + 1) });
            }
        }

        /// <summary>
        /// Lifetime totals grow in every mode; round and challenge counters grow only in Challenge
        /// mode. Nothing is saved here.
        /// </summary>
        public void MarkRight(PlayMode mode)
        {
            Profiles[CurrentProfile].Total++;
            Profiles[CurrentProfile].Right++;
            if (mode == PlayMode.Challenge)
            {
                Profiles[CurrentProfile].CurrentTotal++;
                Profiles[CurrentProfile].CurrentRight++;
                Profiles[CurrentProfile].ChallengeRight++;
            }
        }
        public void MarkWrong(PlayMode mode)
        {
            Profiles[CurrentProfile].Total++;
            Profiles[CurrentProfile].Wrong++;
            if (mode == PlayMode.Challenge)
            {
                Profiles[CurrentProfile].CurrentTotal++;
                Profiles[CurrentProfile].CurrentWrong++;
                Profiles[CurrentProfile].ChallengeWrong++;
            }
        }

        public bool ClassUp { get; set; }
        public bool LevelUp { get; set; }
        /// <summary>
        /// Clears the promotion flags and the round counters; ChallengeRight and ChallengeWrong
        /// stay cumulative.
        /// </summary>
        public void StartChallenge()
        {
            ClassUp = false;
            LevelUp = false;
            Profiles[CurrentProfile].CurrentTotal = 0;
            Profiles[CurrentProfile].CurrentRight = 0;
            Profiles[CurrentProfile].CurrentWrong = 0;
        }
        /// <summary>
        /// With 8 or more right answers this round, Level steps up one; at Level Ten, Class rises
        /// only from One to Two and Level resets to One. Example: Class One, Level Ten, 9 right
        /// gives Class Two, Level One, ClassUp true; Class Two, Level Ten stays put. Promotion goes
        /// through the property setters, which save.
        /// </summary>
        public void FinishChallenge()
        {
            Profiles[CurrentProfile].ChallengeCount++;
            if(Profiles[CurrentProfile].CurrentRight >= 8)
            {
                if(ProfileLevel < Level.Ten)
                {
                    LevelUp = true;
                    ProfileLevel++;
                }
                else
                {
                    if (ProfileClass < Class.Two)
                    {
                        ClassUp = true;
                        ProfileClass++;
                        ProfileLevel = Level.One;
                    }
                }
            }

        }

        /// <summary>
        /// Zombie answers never raise CurrentTotal, so they never finish a challenge.
        /// </summary>
        public bool IsChallengeFinished()
        {
            return Profiles[CurrentProfile].CurrentTotal >= ViewModels.GameViewModel.ChallengePlays;
        }
        /// <summary>
        /// Appends without checking Id uniqueness, saves, and always reports true.
        /// </summary>
        public async Task<bool> AddAsync(Equation item)
        {
            Items.Add(item);
            Save();
            return await Task.FromResult(true);
        }

        /// <summary>
        /// Removes the first item with the same Id and appends the new one, so an updated item
        /// moves to the end. With no match, nothing is removed and the item is simply added.
        /// </summary>
        public async Task<bool> UpdateAsync(Equation item)
        {
            var _item = Items.Where((Equation arg) => arg.Id == item.Id).FirstOrDefault();
            Items.Remove(_item);
            Items.Add(item);
            Save();
            return await Task.FromResult(true);
        }

        /// <summary>
        /// An unknown id leaves the list unchanged, but the store is still saved and true returned.
        /// </summary>
        public async Task<bool> DeleteAsync(int id)
        {
            var _item = Items.Where((Equation arg) => arg.Id == id).FirstOrDefault();
            Items.Remove(_item);
            Save();
            return await Task.FromResult(true);
        }

        /// <summary>
        /// Yields null when no item has the id.
        /// </summary>
        public async Task<Equation> GetAsync(int id)
        {
            return await Task.FromResult(Items.FirstOrDefault(s => s.Id == id));
        }

        /// <summary>
        /// forceRefresh is ignored; the caller receives the live Items list itself.
        /// </summary>
        public async Task<IEnumerable<Equation>> GetAsync(bool forceRefresh = false)
        {
            return await Task.FromResult(Items);
        }

        public static string Json(object source)
        {
            if (source == null)
            {
                return null;
            }

            return JsonConvert.SerializeObject(source);
        }

        /// <summary>
        /// Blank or whitespace input gives null; otherwise the deserialized T comes back as object,
        /// so callers cast it.
        /// </summary>
        public static object Json<T>(string json)
        {
            if (string.IsNullOrWhiteSpace(json))
            {
                return null;
            }

            return JsonConvert.DeserializeObject<T>(json);
        }
    }
}
