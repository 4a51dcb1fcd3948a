/*
 * The achievement file a platform loads and saves as JSON.
 */
using System;

namespace Fenratro
{
    [Serializable]
    public class AchievementData
    {
    }
}
