/*
 * Holds one arithmetic exercise: up to three operands joined by two operators, the expected
 * result, the player's answer and how it was scored, plus the device, profile, mode, class, level
 * and timing of the play. Action1Form and Action2Form turn the stored operators into printable
 * symbols through FormAction.
 */
using System;

namespace MyMaths.Models
{
    public enum PlayMode
    {
        Challenge, Zombie
    }

    public enum Action
    {
        Plus, Minus, Multiply, Divide
    }

    public class Equation
    {
        public int Id { get; set; }
        public string Device { get; set; }
        public string Profile { get; set; }
        public PlayMode Mode { get; set; } // challenge or zombie
        public Class Class { get; set; }
        public Level Level { get; set; }
        public decimal Number1 { get; set; }
        public Action Action1 { get; set; }
        public decimal Number2 { get; set; }
        public Action Action2 { get; set; }
        public decimal Number3 { get; set; }
        public decimal Result { get; set; }
        public decimal Answer { get; set; }
        public decimal Accuracy { get; set; }
        public bool IsCorrect { get; set; }
        public TimeSpan Timespan { get; set; }
        public DateTime Timestamp { get; set; }
        public string Comments { get; set; }

        public Equation()
		{
		}

        public string Action1Form => FormAction(Action1);
        public string Action2Form => FormAction(Action2);


        /// <summary>
        /// Maps an operator to its symbol. Any value outside the four named members, such as a cast
        /// integer, yields an empty string instead of throwing.
        /// </summary>
        string FormAction(Action action)
        {
            switch (action)
            {
                case Action.Plus: return "+";
                case Action.Minus: return "-";
                case Action.Multiply: return "*";
                case Action.Divide: return "/";
                default: return "";
            }
        }

    }
}
