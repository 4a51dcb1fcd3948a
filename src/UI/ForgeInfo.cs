/*
 * Resolves a forge entry id into its Forge record and the Props it makes. It also carries the
 * condition result and blacksmith line keys that CtrlForge fills in. Id must be set before
 * Initialize.
 */
using System.Collections.Generic;
using Ninject;
using Fenratro.Utility;
using Fenratro.Data;

namespace Fenratro.UI
{
	public class ForgeInfo : IInitializable
	{
        public List<string> Dialog { get; set; } = new List<string>();

        public IDataProvider Data => Game.Data;


        public string Id { private get; set; }

        public Forge Item { get; private set; }

        public Props Equip { get; private set; }

        public bool IsConditionPass { get; set; }

        public void Initialize()
        {
            // If the Forge record is missing, the error is logged and Equip stays null as well.
            Item = Data.Get<Forge>(Id);
            if (Item == null)
            {
                Logger.Log($"請檢查{nameof(Forge)}.txt 是否有該ID : {Id}", Logger.LogLevel.ERROR);
                return;
            }
            Equip = Data.Get<Props>(Item?.PropsId);
            if (Equip == null)
            {
                Logger.Log($"請檢查{nameof(Props)}.txt 是否有該ID : {Item?.PropsId}", Logger.LogLevel.ERROR);
            }
        }
    }
}
