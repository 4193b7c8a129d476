/*
 * Two ten-step scales that DataStore.FinishChallenge advances in order.
 */
namespace MyMaths.Models
{
    public enum Class
    {
        One, Two, Three, Four, Five, Six, Seven, Eight, Nine, Ten
    }

    public enum Level
    {
        One, Two, Three, Four, Five, Six, Seven, Eight, Nine, Ten
    }
}
