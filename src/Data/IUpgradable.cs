/*
 * Level and experience contract: it exposes current and maximum values, adds experience, sets the
 * level and declares a level-up hook.
 */
namespace Fenratro.Data
{
    public interface IUpgradable
    {
        int Level { get; }

        int Exp { get; }

        int MaxLevel { get; }

        int MaxExp { get; }

        void AddExp(int count);
        
        void OnLevelUp(int level);

        void SetLevel(int level);
    }
}
