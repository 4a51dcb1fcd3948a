/*
 * Values the view shows for one member: element icon, name, rank, current and maximum HP and MP,
 * and combat stats from attack to move.
 */
using UnityEngine;

namespace Fenratro.UI
{
    public class MemberPropertyInfo
    {
        public Sprite Element;
        public string Name;
        public int Rank;
        public int HP;
        public int Max_HP;
        public int MP;
        public int Max_MP;
        public int Attack;
        public int Defense;
        public int Hit;
        public int Dodge;
        public int Parry;
        public int Critical;
        public int CounterAttack;
        public int Move;
    }
}
