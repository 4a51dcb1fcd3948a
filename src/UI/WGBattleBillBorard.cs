/*
 * Draws battle overlay feedback: popup labels and damage numbers queued through SendEvent, and
 * floating HP bars that follow units. Events are shown one at a time, 0.2 seconds apart, by a
 * single async loop guarded by isProcessing. Each frame, Update moves every registered bar to its
 * unit's screen position. AddUnit and RemoveUnit create and destroy these bars, and
 * ToggleFloatingBar hides or shows them all.
 */
using Fenratro.Battle;
using Fenratro.FSM;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Fenratro.UI
{
    public class WGBattleBillBorard : UIWidget
    {
        [SerializeField]
        WgBar barPrefab = null;

        [SerializeField]
        Transform Blood;

        [SerializeField]
        GameObject crit;

        [SerializeField]
        GameObject counterAttack;

        [SerializeField]
        GameObject parry;

        [SerializeField]
        GameObject dodge;

        [SerializeField]
        GameObject dizzi;

        [SerializeField]
        GameObject weak;

        [SerializeField]
        GameObject pursuit;

        [SerializeField]
        GameObject support;

        [SerializeField]
        GameObject invincibility;

        [SerializeField]
        GameObject restrict;

        [SerializeField]
        GameObject miss;

        [SerializeField]
        WGNumberborard wgNumberborard;


        [SerializeField]
        Transform Number;

        /// <summary>
        /// One HP bar per unit. The unit is the key, so AddUnit ignores a second add of the same
        /// unit.
        /// </summary>
        Dictionary<WuxiaUnit, WgBar> units = new Dictionary< WuxiaUnit, WgBar>();

        /// <summary>
        /// Maps each label MessageType to its template object. It is built in Start and used by
        /// ProcessBillborard.
        /// </summary>
        Dictionary<MessageType, GameObject> MessageDict;

        /// <summary>
        /// Pending events, consumed in arrival order by ProcessBillborard.
        /// </summary>
        Queue<BillborardArg> billborardArgs = new Queue<BillborardArg>();

        /// <summary>
        /// True while the display loop runs, so further SendEvent calls only enqueue.
        /// </summary>
        bool isProcessing = false;
        bool showFloatingHpBar = true;



        void Start()
        {
            MessageDict = new Dictionary<MessageType, GameObject>()
            {
                { MessageType.Parry, parry },
                { MessageType.CounterAttack, counterAttack },
                { MessageType.Crit, crit },
                { MessageType.Dodge, dodge },
                { MessageType.Dizzi, dizzi },
                { MessageType.Weak, weak },
                { MessageType.Pursuit, pursuit },
                { MessageType.Support, support },
                { MessageType.Invincibility, invincibility },
                { MessageType.Restrict, restrict },
                { MessageType.Miss, miss },
            };
        }


        /// <summary>
        /// Events sent while the loop is waiting on its delay are picked up by the same loop, so
        /// only one loop runs at a time.
        /// </summary>
        public void SendEvent(BillborardArg arg)
        {
            lock (billborardArgs)
            {
                billborardArgs.Enqueue(arg);
            }
            if (!isProcessing)
            {
                ProcessBillborard();
            }
        }

        /// <summary>
        /// Displays one event per 0.2 second step until the queue is empty. Each popup is placed
        /// two world units above arg.Pos and converted to a UI position.
        /// </summary>
        async void ProcessBillborard()
        {
            this.isProcessing = true;

            while (billborardArgs.Count > 0)
            {
                var arg = billborardArgs.Dequeue();
                var uipos = UIManager.WorldToUIPosition( arg.Pos + Vector3.up *2);


                switch (arg.MessageType)
                {
                    case MessageType.Crit:
                        CreateObj(MessageDict[arg.MessageType], uipos);
                        break;
                    case MessageType.CritNumber:
                        // CritNumber is rewritten to Crit before the number is created, so the
                        // number is styled as Crit.
                        arg.MessageType = MessageType.Crit;
                        CreateNumberborard(arg, uipos);
                        break;
                    case MessageType.CounterAttack:
                    case MessageType.Parry:
                    case MessageType.Dodge:
                    case MessageType.Dizzi:
                    case MessageType.Weak:
                    case MessageType.Pursuit:
                    case MessageType.Support:
                    case MessageType.Invincibility:
                    case MessageType.Restrict:
                    case MessageType.Miss:
                        CreateObj(MessageDict[arg.MessageType], uipos);
                        break;
                    case MessageType.Normal:
                    case MessageType.Heal:
                    case MessageType.Poison:
                    case MessageType.Therapy:
                        CreateNumberborard(arg, uipos);
                        break;
                    // MessageTypes not listed here produce nothing, but they still use a 0.2
                    // second slot.
                    default:
                        break;
                }

                await AsyncTools.GetAwaiter(0.2f);
            }
            this.isProcessing = false;
        }

        void CreateNumberborard(BillborardArg arg , Vector3 uipos)
        {
            // The copy is parented under Number, with its scale reset to 1.
            var number = Instantiate(wgNumberborard);
            number.SetBillBoard(arg.MessageType,arg.Numb);
            number.transform.SetParent(Number);
            number.transform.localScale = Vector3.one;
            number.transform.position = uipos;
            number.Show();
        }


        void CreateObj(GameObject obj , Vector3 uipos)
        {
            // Each label is a fresh copy of the template under this widget, activated at the popup
            // position.
            var go = Instantiate(obj);
            go.transform.SetParent(transform);
            go.transform.position = uipos;
            go.SetActive(true);
        }

    
        /// <summary>
        /// New bars created by AddUnit also follow this flag.
        /// </summary>
        public void ToggleFloatingBar()
        {
            showFloatingHpBar = !showFloatingHpBar;
            foreach(var kv in units)
            {
                kv.Value.gameObject.SetActive( showFloatingHpBar);
            }
        }


        // Update is called once per frame
        void Update()
        {
            // Entries whose bar or unit is null are skipped, not removed.
            foreach (var kv in units)
            {
                if (kv.Value == null)
                {
                    continue;
                }
                if(kv.Key == null)
                {
                    continue;
                }
                kv.Value.gameObject.transform.position = UIManager.WorldToUIPosition(kv.Key.transform.position);
            }
        }


        public void AddUnit(WuxiaUnit unit)
        {
            if (this.units.ContainsKey(unit))
                return;

            // The bar is parented without keeping world position and is shown at 0.75 scale.
            var bar = GameObject.Instantiate(barPrefab);
            bar.transform.SetParent(this.Blood, false);
            bar.transform.localScale = Vector3.one * 0.75f;
            bar.gameObject.SetActive(showFloatingHpBar);
            bar.Unit = unit;
            this.units.Add(unit, bar);
        }

        /// <summary>
        /// The unit must already have been added. The dictionary indexer does not return null for a
        /// missing key.
        /// </summary>
        public void UpdateUnit(WuxiaUnit unit)
        {
            var bar = this.units[unit];
            if (bar != null)
            {
                bar.Unit = unit;
            }
        }

        public void RemoveUnit(WuxiaUnit unit)
        {
            if (!this.units.ContainsKey(unit))
                return;
            var bar = this.units[unit];
            GameObject.Destroy(bar.gameObject);
            this.units.Remove(unit);
        }



    }


}
