/*
 * Builds one addition question for the game page and checks the player's answer against it. The
 * constructor stamps a new Equation with the profile's class and level from App.DataStore, then
 * draws its operands through GetNumber1 to GetNumber3, whose bounds depend first on class and then
 * on level. It sums the first two operands and fills six answer strings with offset distractors,
 * then overwrites one randomly chosen slot with the correct result. The answers list is shared
 * across the GetAnswer calls and keeps the distractors apart. Validate is called afterwards with
 * the chosen value to mark the equation, time it and reveal the elapsed time.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;

using MyMaths.Models;
using MyMaths.Resources;

namespace MyMaths.ViewModels
{
    public class GameViewModel : BaseViewModel
    {
        /// <summary>
        /// Backing value for ShowAnswerTime; it stays false until Validate sets it.
        /// </summary>
        private bool showAnswerTime = false;
        /// <summary>
        /// Every distractor GetAnswer has accepted for this question. It is created empty in the
        /// constructor before the first GetAnswer call, which reads it, so that order must stay.
        /// </summary>
        private List<decimal> answers;

        // 
        // Challenge
        // ============

        public static int ChallengePlays = 10;

        /// <summary>
        /// ClassUp is checked first, so when both ClassUp and LevelUp are set the class-up text
        /// wins; with neither set the plain challenge title is returned.
        /// </summary>
        public string ChallengeTitle
        {
            get 
            {
                if (App.DataStore.ClassUp)
                {
                    return AppResources.GameChallengeClassUp;
                }

                if (App.DataStore.LevelUp)
                {
                    return AppResources.GameChallengeLevelUp;
                }

                return AppResources.GameChallengeTitle;
            }
        }

        /// <summary>
        /// Fills the format's placeholders in order with the current run's plays, right and wrong
        /// counts, read from the store at the moment of access.
        /// </summary>
        public string ChallengeMessage => string.Format(AppResources.GameChallengeMessage, App.DataStore.CurrentPlaysCount, 
            App.DataStore.CurrentRightCount, App.DataStore.CurrentWrongCount);

        //
        // Elapsed Time
        // ============

        public string AnswerTime
        {
            // Shows whole seconds of the last measured span. Math.Round on a double rounds halves
            // to even, so 2.5 s shows as 2 and 3.5 s as 4.
            get { return $"{Math.Round(Equation.Timespan.TotalSeconds)} {AppResources.GameSpanMeasure}"; }
        }

        /// <summary>
        /// Setting this also raises AnswerTime's notification, so a view re-reads the time text
        /// when it becomes visible; both notifications fire even if the value is unchanged.
        /// </summary>
        public bool ShowAnswerTime
        {
            get { return showAnswerTime; }
            set { showAnswerTime = value; OnPropertyChanged("AnswerTime"); OnPropertyChanged("ShowAnswerTime"); }
        }

        // 
        // Equation Details
        // ================

        public Equation Equation { get; set; }

        /// <summary>
        /// Answer1 to Answer6 are plain auto-properties that raise no change notification, so
        /// changes made after a view has read them are not announced.
        /// </summary>
        public string Answer1 { get; set; }
        public string Answer2 { get; set; }
        public string Answer3 { get; set; }
        public string Answer4 { get; set; }
        public string Answer5 { get; set; }
        public string Answer6 { get; set; }

        /// <summary>
        /// Mode defaults to Challenge, and only that mode appends the question counter to the
        /// title.
        /// </summary>
        public GameViewModel(PlayMode mode = PlayMode.Challenge)
        {
            Title = AppResources.GamePageTitle;
            if (mode == PlayMode.Challenge)
            {
                // The counter is CurrentPlaysCount plus one over ChallengePlays; with a count of 2
                // the title ends in 3 / 10.
                Title += $" {App.DataStore.CurrentPlaysCount + 1} / {ChallengePlays}";
            }

            // Id is one past the current item count, so 5 stored items give Id 6. Timestamp marks
            // creation and is the point Validate measures from.
            Equation = new Equation
            {
                 Id = App.DataStore.Items.Count + 1,
                 Device = App.DeviceID,
                 Mode = mode,
                 Profile = App.DataStore.ProfileName,
                 Class = App.DataStore.ProfileClass,
                 Level = App.DataStore.ProfileLevel,
                 Timestamp = DateTime.Now
            };

            // Order matters: each GetNumber call reads Equation.Class and Equation.Level, set just
            // above, and GetResult below reads Number1 and Number2, so these assignments must come
            // first.
            Equation.Number1 = GetNumber1();
            Equation.Action1 = GetAction1();
            Equation.Number2 = GetNumber2();
            Equation.Action2 = GetAction2();
            Equation.Number3 = GetNumber3();

            // GetResult also writes the sum into Equation.Result, which Validate later compares
            // against.
            decimal validResult = GetResult();
            // The distractor spread comes from the gap between the two operands. Number1 3 and
            // Number2 9 give seed 6, so wrong answers sit 1 to 5 away from the result.
            int seed = Convert.ToInt32(Math.Abs(Equation.Number1 - Equation.Number2));

            // Offsets run from 1 to seed minus 1 on either side, which gives 2*(seed-1) distinct
            // values. Seed 4 yields exactly the six needed, while seed 3 yields only four, leaving
            // later calls to run into the 1000-attempt cap and repeat a value. Seed 0 would make
            // GetAnswer return the result itself, so any seed below 4 becomes 4 to 7.
            if ( seed < 4 )
            {
                seed = App.Random.Next(4, 8);
            }

            // A fresh list for each question, so uniqueness only applies among this question's six
            // slots.
            answers = new List<decimal>();

            // All six slots first get distractors; since every offset is at least 1, none of them
            // can equal validResult.
            Answer1 = GetAnswer(validResult, seed, App.Random);
            Answer2 = GetAnswer(validResult, seed, App.Random);
            Answer3 = GetAnswer(validResult, seed, App.Random);
            Answer4 = GetAnswer(validResult, seed, App.Random);
            Answer5 = GetAnswer(validResult, seed, App.Random);
            Answer6 = GetAnswer(validResult, seed, App.Random);

            // Random.Next(1, 7) returns 1 to 6, one value per slot. That slot is overwritten using
            // seed 0, which makes GetAnswer return validResult unchanged. The replaced distractor
            // stays in answers, which nothing reads after the constructor.
            switch (App.Random.Next(1, 7))
            {
                case 1:
                    Answer1 = GetAnswer(validResult, 0, App.Random);
                    break;

                case 2:
                    Answer2 = GetAnswer(validResult, 0, App.Random);
                    break;

                case 3:
                    Answer3 = GetAnswer(validResult, 0, App.Random);
                    break;

                case 4:
                    Answer4 = GetAnswer(validResult, 0, App.Random);
                    break;

                case 5:
                    Answer5 = GetAnswer(validResult, 0, App.Random);
                    break;

                case 6:
                    Answer6 = GetAnswer(validResult, 0, App.Random);
                    break;
            }
        }

        /// <summary>
        /// Stores Number1 plus Number2 in Equation.Result and returns it, so 3 and 9 give 12.
        /// </summary>
        private decimal GetResult()
        {
            Equation.Result = Equation.Number1 + Equation.Number2;
            return Equation.Result;
        }

        /// <summary>
        /// Returns source's text when seed is 0. Otherwise it draws source plus or minus an offset
        /// of 1 to seed minus 1 until it finds a value not yet in answers, records it there and
        /// returns it. rnd falls back to a new Random when omitted; the constructor passes
        /// App.Random each time.
        /// </summary>
        private string GetAnswer(decimal source, int seed, Random rnd = null)
        {
            decimal number = source;

            if ( rnd == null )
            {
                rnd = new Random();
            }

            int attempts = 0;
            // Seed 0 skips the loop entirely, so number stays equal to source and nothing is added
            // to answers.
            bool shouldLoop = (seed != 0);

            while (shouldLoop)
            {
                attempts++;

                // Next(1, 100) yields 1 to 99, so the plus branch is taken for 51 to 99, 49 draws
                // in 99, and the minus branch otherwise.
                if (rnd.Next(1, 100) > 50)
                {
                    number = source + rnd.Next(1, seed);
                }
                else
                {
                    number = source - rnd.Next(1, seed);
                }

                // Only an unseen value ends the loop; a repeat draws again. Negative values are
                // allowed, e.g. result 2 minus offset 5 gives -3.
                if (!answers.Contains(number))
                {
                    answers.Add(number);
                    shouldLoop = false;
                }

                // After more than 1000 draws the loop stops and returns the last drawn number even
                // though it is already in answers, so that slot matches another slot's value.
                if ( attempts > 1000 )
                {
                    shouldLoop = false;
                }
            }

            // Convert.ToString formats the decimal with the current culture. Operands and offsets
            // are whole numbers, so the text has no fractional part, e.g. 12.
            return Convert.ToString(number);
        }

        /// <summary>
        /// Records the chosen value and sets IsCorrect by exact decimal equality with Result. It
        /// measures the time since Timestamp, then moves Timestamp to now, so a second call would
        /// time from the first call rather than from creation.
        /// </summary>
        public void Validate(decimal answer)
        {
            Equation.Answer = answer;
            Equation.IsCorrect = Equation.Result == Equation.Answer;
            Equation.Timespan = TimeSpan.FromTicks(DateTime.Now.Ticks - Equation.Timestamp.Ticks);
            Equation.Timestamp = DateTime.Now;

            // Only answers given in under 100 seconds add to the store's PlayTime; a longer span
            // is still kept on the Equation and shown through AnswerTime.
            if ( Equation.Timespan.TotalSeconds < 100 )
            {
                App.DataStore.PlayTime += Equation.Timespan;
            }

            // Set last so the AnswerTime notification it raises reads the Timespan just computed.
            ShowAnswerTime = true;
        }

        /// <summary>
        /// Lower bound of every operand for Class One. Each level, and any unlisted value, gives 1,
        /// so each draw starts at 1.
        /// </summary>
        private int GetFirstClass1()
        {
            switch (Equation.Level)
            {
                case Level.One: return 1;
                case Level.Two: return 1;
                case Level.Three: return 1;
                case Level.Four: return 1;
                case Level.Five: return 1;
                case Level.Six: return 1;
                case Level.Seven: return 1;
                case Level.Eight: return 1;
                case Level.Nine: return 1;

                case Level.Ten:
                default: return 1;
            }
        }

        /// <summary>
        /// The same lower bound of 1 for Class Two at every level; GetFirstClass3 to
        /// GetFirstClass10 below follow the identical pattern.
        /// </summary>
        private int GetFirstClass2()
        {
            switch (Equation.Level)
            {
                case Level.One: return 1;
                case Level.Two: return 1;
                case Level.Three: return 1;
                case Level.Four: return 1;
                case Level.Five: return 1;
                case Level.Six: return 1;
                case Level.Seven: return 1;
                case Level.Eight: return 1;
                case Level.Nine: return 1;

                case Level.Ten:
                default: return 1;
            }
        }

        private int GetFirstClass3()
        {
            switch (Equation.Level)
            {
                case Level.One: return 1;
                case Level.Two: return 1;
                case Level.Three: return 1;
                case Level.Four: return 1;
                case Level.Five: return 1;
                case Level.Six: return 1;
                case Level.Seven: return 1;
                case Level.Eight: return 1;
                case Level.Nine: return 1;

                case Level.Ten:
                default: return 1;
            }
        }

        private int GetFirstClass4()
        {
            switch (Equation.Level)
            {
                case Level.One: return 1;
                case Level.Two: return 1;
                case Level.Three: return 1;
                case Level.Four: return 1;
                case Level.Five: return 1;
                case Level.Six: return 1;
                case Level.Seven: return 1;
                case Level.Eight: return 1;
                case Level.Nine: return 1;

                case Level.Ten:
                default: return 1;
            }
        }

        private int GetFirstClass5()
        {
            switch (Equation.Level)
            {
                case Level.One: return 1;
                case Level.Two: return 1;
                case Level.Three: return 1;
                case Level.Four: return 1;
                case Level.Five: return 1;
                case Level.Six: return 1;
                case Level.Seven: return 1;
                case Level.Eight: return 1;
                case Level.Nine: return 1;

                case Level.Ten:
                default: return 1;
            }
        }

        private int GetFirstClass6()
        {
            switch (Equation.Level)
            {
                case Level.One: return 1;
                case Level.Two: return 1;
                case Level.Three: return 1;
                case Level.Four: return 1;
                case Level.Five: return 1;
                case Level.Six: return 1;
                case Level.Seven: return 1;
                case Level.Eight: return 1;
                case Level.Nine: return 1;

                case Level.Ten:
                default: return 1;
            }
        }

        private int GetFirstClass7()
        {
            switch (Equation.Level)
            {
                case Level.One: return 1;
                case Level.Two: return 1;
                case Level.Three: return 1;
                case Level.Four: return 1;
                case Level.Five: return 1;
                case Level.Six: return 1;
                case Level.Seven: return 1;
                case Level.Eight: return 1;
                case Level.Nine: return 1;

                case Level.Ten:
                default: return 1;
            }
        }

        private int GetFirstClass8()
        {
            switch (Equation.Level)
            {
                case Level.One: return 1;
                case Level.Two: return 1;
                case Level.Three: return 1;
                case Level.Four: return 1;
                case Level.Five: return 1;
                case Level.Six: return 1;
                case Level.Seven: return 1;
                case Level.Eight: return 1;
                case Level.Nine: return 1;

                case Level.Ten:
                default: return 1;
            }
        }

        private int GetFirstClass9()
        {
            switch (Equation.Level)
            {
                case Level.One: return 1;
                case Level.Two: return 1;
                case Level.Three: return 1;
                case Level.Four: return 1;
                case Level.Five: return 1;
                case Level.Six: return 1;
                case Level.Seven: return 1;
                case Level.Eight: return 1;
                case Level.Nine: return 1;

                case Level.Ten:
                default: return 1;
            }
        }

        private int GetFirstClass10()
        {
            switch (Equation.Level)
            {
                case Level.One: return 1;
                case Level.Two: return 1;
                case Level.Three: return 1;
                case Level.Four: return 1;
                case Level.Five: return 1;
                case Level.Six: return 1;
                case Level.Seven: return 1;
                case Level.Eight: return 1;
                case Level.Nine: return 1;

                case Level.Ten:
                default: return 1;
            }
        }

        /// <summary>
        /// The upper bound for Class One equals the level number. Random.Next excludes its upper
        /// bound, so Level Three draws 1 or 2. Level Two's Next(1, 2) always gives 1, and Level
        /// One's Next(1, 1) also gives 1 because equal bounds return the lower value.
        /// </summary>
        private int GetLastClass1()
        {
            switch (Equation.Level)
            {
                case Level.One: return 1;
                case Level.Two: return 2;
                case Level.Three: return 3;
                case Level.Four: return 4;
                case Level.Five: return 5;
                case Level.Six: return 6;
                case Level.Seven: return 7;
                case Level.Eight: return 8;
                case Level.Nine: return 9;
                case Level.Ten: return 10;

                default: return 1;
            }
        }

        /// <summary>
        /// Class Two's upper bound is ten times the level, so Level Three gives Next(1, 30), an
        /// operand of 1 to 29. An unlisted level falls to 1, which makes every operand 1.
        /// </summary>
        private int GetLastClass2()
        {
            switch (Equation.Level)
            {
                case Level.One: return 10;
                case Level.Two: return 20;
                case Level.Three: return 30;
                case Level.Four: return 40;
                case Level.Five: return 50;
                case Level.Six: return 60;
                case Level.Seven: return 70;
                case Level.Eight: return 80;
                case Level.Nine: return 90;
                case Level.Ten: return 100;

                default: return 1;
            }
        }

        /// <summary>
        /// Class Three through Class Ten return 1 at every level. With the lower bound also 1,
        /// Random.Next(1, 1) returns 1 and each operand is 1.
        /// </summary>
        private int GetLastClass3()
        {
            switch (Equation.Level)
            {
                case Level.One: return 1;
                case Level.Two: return 1;
                case Level.Three: return 1;
                case Level.Four: return 1;
                case Level.Five: return 1;
                case Level.Six: return 1;
                case Level.Seven: return 1;
                case Level.Eight: return 1;
                case Level.Nine: return 1;

                case Level.Ten:
                default: return 1;
            }
        }

        private int GetLastClass4()
        {
            switch (Equation.Level)
            {
                case Level.One: return 1;
                case Level.Two: return 1;
                case Level.Three: return 1;
                case Level.Four: return 1;
                case Level.Five: return 1;
                case Level.Six: return 1;
                case Level.Seven: return 1;
                case Level.Eight: return 1;
                case Level.Nine: return 1;

                case Level.Ten:
                default: return 1;
            }
        }

        private int GetLastClass5()
        {
            switch (Equation.Level)
            {
                case Level.One: return 1;
                case Level.Two: return 1;
                case Level.Three: return 1;
                case Level.Four: return 1;
                case Level.Five: return 1;
                case Level.Six: return 1;
                case Level.Seven: return 1;
                case Level.Eight: return 1;
                case Level.Nine: return 1;

                case Level.Ten:
                default: return 1;
            }
        }

        private int GetLastClass6()
        {
            switch (Equation.Level)
            {
                case Level.One: return 1;
                case Level.Two: return 1;
                case Level.Three: return 1;
                case Level.Four: return 1;
                case Level.Five: return 1;
                case Level.Six: return 1;
                case Level.Seven: return 1;
                case Level.Eight: return 1;
                case Level.Nine: return 1;

                case Level.Ten:
                default: return 1;
            }
        }

        private int GetLastClass7()
        {
            switch (Equation.Level)
            {
                case Level.One: return 1;
                case Level.Two: return 1;
                case Level.Three: return 1;
                case Level.Four: return 1;
                case Level.Five: return 1;
                case Level.Six: return 1;
                case Level.Seven: return 1;
                case Level.Eight: return 1;
                case Level.Nine: return 1;

                case Level.Ten:
                default: return 1;
            }
        }

        private int GetLastClass8()
        {
            switch (Equation.Level)
            {
                case Level.One: return 1;
                case Level.Two: return 1;
                case Level.Three: return 1;
                case Level.Four: return 1;
                case Level.Five: return 1;
                case Level.Six: return 1;
                case Level.Seven: return 1;
                case Level.Eight: return 1;
                case Level.Nine: return 1;

                case Level.Ten:
                default: return 1;
            }
        }

        private int GetLastClass9()
        {
            switch (Equation.Level)
            {
                case Level.One: return 1;
                case Level.Two: return 1;
                case Level.Three: return 1;
                case Level.Four: return 1;
                case Level.Five: return 1;
                case Level.Six: return 1;
                case Level.Seven: return 1;
                case Level.Eight: return 1;
                case Level.Nine: return 1;

                case Level.Ten:
                default: return 1;
            }
        }

        private int GetLastClass10()
        {
            switch (Equation.Level)
            {
                case Level.One: return 1;
                case Level.Two: return 1;
                case Level.Three: return 1;
                case Level.Four: return 1;
                case Level.Five: return 1;
                case Level.Six: return 1;
                case Level.Seven: return 1;
                case Level.Eight: return 1;
                case Level.Nine: return 1;

                case Level.Ten:
                default: return 1;
            }
        }

        /// <summary>
        /// Chooses the lower-bound helper by Equation.Class; Class.Ten and any value outside the
        /// enum share the Class Ten helper through the default label.
        /// </summary>
        private int GetFirstNumber()
        {
            switch ( Equation.Class )
            {
                case Class.One: return GetFirstClass1();
                case Class.Two: return GetFirstClass2();
                case Class.Three: return GetFirstClass3();
                case Class.Four: return GetFirstClass4();
                case Class.Five: return GetFirstClass5();
                case Class.Six: return GetFirstClass6();
                case Class.Seven: return GetFirstClass7();
                case Class.Eight: return GetFirstClass8();
                case Class.Nine: return GetFirstClass9();

                case Class.Ten:
                default: return GetFirstClass10();
            }
        }

        /// <summary>
        /// Mirror of GetFirstNumber for the upper bound. The lower bound must never exceed the
        /// upper one, or Random.Next throws ArgumentOutOfRangeException.
        /// </summary>
        private int GetLastNumber()
        {
            switch (Equation.Class)
            {
                case Class.One: return GetLastClass1();
                case Class.Two: return GetLastClass2();
                case Class.Three: return GetLastClass3();
                case Class.Four: return GetLastClass4();
                case Class.Five: return GetLastClass5();
                case Class.Six: return GetLastClass6();
                case Class.Seven: return GetLastClass7();
                case Class.Eight: return GetLastClass8();
                case Class.Nine: return GetLastClass9();

                case Class.Ten:
                default: return GetLastClass10();
            }
        }

        /// <summary>
        /// Draws an integer in [first, last) and widens it to decimal; both bounds are evaluated
        /// before the draw, left to right.
        /// </summary>
        private decimal GetNumber1()
        {
            return App.Random.Next( GetFirstNumber(), GetLastNumber() );
        }

        /// <summary>
        /// Always Plus, matching GetResult, which adds Number1 and Number2.
        /// </summary>
        private Models.Action GetAction1()
        {
            return Models.Action.Plus;
        }

        /// <summary>
        /// Drawn independently of Number1 from the same range, so the two may be equal. Equal
        /// operands give seed 0 in the constructor, which the below-4 rule then replaces.
        /// </summary>
        private decimal GetNumber2()
        {
            return App.Random.Next(GetFirstNumber(), GetLastNumber() );
        }

        /// <summary>
        /// Always Plus, like GetAction1.
        /// </summary>
        private Models.Action GetAction2()
        {
            return Models.Action.Plus;
        }

        /// <summary>
        /// Drawn from the same class and level range as the other two operands.
        /// </summary>
        private decimal GetNumber3()
        {
            return App.Random.Next(GetFirstNumber(), GetLastNumber() );
        }

    }
}
