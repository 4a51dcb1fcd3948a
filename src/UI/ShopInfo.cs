/*
 * Resolves a shop entry id into its Shop record and the Props it sells. Id must be set before
 * Initialize, and CtrlShop sets IsConditionPass.
 */
using Ninject;
using Fenratro.Data;

namespace Fenratro.UI
{
	public class ShopInfo
	{
        public IDataProvider Data => Game.Data;

        public string Id { private get; set; }

        public Shop Item { get; private set; }

        public Props Commodity { get; private set; }

        public bool IsConditionPass { get; set; }

        public void Initialize()
        {
            Item = Data.Get<Shop>(Id);
            // A missing Shop record is logged and leaves Commodity null as well.
            if (Item == null)
            {
                Logger.Log($"請檢查{nameof(Alchemy)}.txt 是否有該ID : {Id}", Logger.LogLevel.ERROR);
                return;
            }

            Commodity = Data.Get<Props>(Item?.PropsId);
            if (Commodity == null)
            {
                Logger.Log($"請檢查{nameof(Props)}.txt 是否有該ID : {Item.PropsId}", Logger.LogLevel.ERROR);
            }
        }
	}
}
