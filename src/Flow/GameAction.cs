/*
 * Base for flow actions, giving them entity lookup by id, with placeholder ids that stand for
 * party members.
 */
using Artemis;
using Artemis.Manager;
using Fenratro.Data;
using Fenratro.Utility;

namespace Fenratro.Flow
{
    public abstract class GameAction : ActionNode
    {
        public override string ToString() => GetType().Name;

        //取得Enitiy

        protected Entity GetEntity(string id = null)
        {
            // A null or empty id means the graph's own Entity variable, and with no graph this
            // returns null. Any other id is first rewritten by ReplaceId and then looked up in the
            // entity manager, which logs an error when the entity is absent.
            Entity entity = null;

            if (string.IsNullOrEmpty(id))
            {
                if (Graph == null)
                {
                    return null;
                }
                entity = Graph.GetVariable<Entity>();
            }
            else
            {
                //id修改
                id = ReplaceId(id);

                entity = Game.EntityManager.GetEntity(id);

                if ( entity == null )
                {
                    Logger.Log(GetType().Name + " : 沒有此 " + id + " 的Entity!!", Logger.LogLevel.ERROR);
                }
            }

            return entity;
        }

        protected string ReplaceId(string id)
        {
            // The three teammate placeholders map to party indices 1 to 3. For example,
            // "[teammate02]" becomes whatever id the party holds at index 2. Any other string,
            // including null, is returned unchanged.
            int index = -1;
            switch (id)
            {
                case "[teammate01]":
                    index = 1;
                    break;
                case "[teammate02]":
                    index = 2;
                    break;
                case "[teammate03]":
                    index = 3;
                    break;
            }

            if (index != -1)
            {
                Party party = Game.GameData.Party;
                id = party.GetPartyByIndex(index);
            }

            return id;
        }



    }
}
