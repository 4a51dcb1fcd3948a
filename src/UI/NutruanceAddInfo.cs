/*
 * Global static name and value pair. There is only one slot, so each write overwrites the previous
 * values for every reader.
 */
namespace Fenratro.UI
{
    public static class NutruanceAddInfo
    {
        public static string Name;
        public static int Value;
    }
}
