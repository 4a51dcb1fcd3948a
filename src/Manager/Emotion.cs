/*
 * Emotion changes that the training orders made in code (NurturanceOrderManager's skill and mantra
 * orders) carry. A negative value is a cost: CtrlNurturance refuses an order that costs emotion
 * when none is left.
 */
namespace Fenratro.Manager
{
    public static class Emotion
    {
        public const int Ewer = -10;
    }
}
