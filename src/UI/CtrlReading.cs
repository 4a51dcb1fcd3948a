/*
 * Runs the reading screen. OnShow sorts every book from the read-book manager into one list per
 * tab, and the view then calls back to fill list items, select a book and confirm reading.
 * tabIndex and bookIndex point into those lists and are shared by the selection, confirm and movie
 * steps, so UpdateIntroduction must run before OpenConfirmWindow, ConfirmReading or PlayMovie.
 * Selecting a book marks it watched and recounts the unwatched books in each tab for the tab
 * notices. The detail panel for a skill, mantra or mixed-study book is built by its own method,
 * and the NPC line is drawn from the book's tips.
 */
using Fenratro.Data;
using Fenratro.FSM;
using Fenratro.Utility;
using Fenratro.UI.Component;
using System;
using System.Collections.Generic;

namespace Fenratro.UI
{
    public class CtrlReading : CtrlFrom
    {
        /// <summary>
        /// Keys into the StringTable. This key and the next six label a skill's target area or its
        /// zero-range case in UpdateSkillIntroduction, and the ringAOEId text takes the AOE value
        /// as a format argument.
        /// </summary>
        private const string ringId = "SecondaryInterface0701";
        private const string lineId = "SecondaryInterface0702";
        private const string fanId = "SecondaryInterface0703";
        private const string ringGroupId = "SecondaryInterface0704";
        private const string ringAOEId = "SecondaryInterface0705";
        private const string selfId = "SecondaryInterface0706";
        private const string lineGroupId = "SecondaryInterface0708";
        /// <summary>
        /// npcNoBookId is read by UpdateNoneBook.
        /// </summary>
        private const string npcNormalId = "Reading_NPC_Normal";
        private const string npcNoBookId = "Reading_NPC_NoBook";
        /// <summary>
        /// The confirmHintId text gets the book name as its format argument in OpenConfirmWindow.
        /// The npcIntroductionId text joins the pool of readable tips in UpdateIntroduction.
        /// </summary>
        private const string confirmHintId = "SecondaryInterface2201";
        private const string conditionFailHintId = "SecondaryInterface2202";
        private const string npcIntroductionId = "SecondaryInterface2208";

        private UIReading view;
        /// <summary>
        /// Books grouped by BookTab, indexed by int in the loops and by the enum when filling.
        /// OnShow rebuilds it, so every other method assumes OnShow has already run.
        /// </summary>
        private EnumArray<BookTab, List<BookInfo>> sort = new EnumArray<BookTab, List<BookInfo>>();
        /// <summary>
        /// Current tab. List positions coming from the view are offsets into sort[tabIndex].
        /// </summary>
        private int tabIndex = 0;
        /// <summary>
        /// Selected position in the current tab. It stays -1 until UpdateIntroduction first sets
        /// it.
        /// </summary>
        private int bookIndex = -1;
        /// <summary>
        /// One NPCTalk is reused for every line sent to the view.
        /// </summary>
        private NPCTalk npcTalk = new NPCTalk();

        public CtrlReading(UIReading view)
        {
            this.view = view;
        }

        public void OnShow()
        {
            // Existing lists are cleared rather than replaced, so each reopening starts again from
            // the manager's current books.
            var bookList = GameData.ReadBookManager.bookDatas();
            for (int i = 0; i < sort.Count; i++)
            {
                if(sort[i] == null)
                    sort[i] = new List<BookInfo>();
                else
                    sort[i].Clear();
            }

            // Each BookInfo evaluates its read condition when it is built, so pass or fail
            // reflects the state at the moment the screen was shown.
            for (int i = 0; i < bookList.Count; i++)
            {
                Book _book = bookList[i];
                BookInfo bookInfo = new BookInfo(_book.Id);
                sort[_book.BookTab].Add(bookInfo);
            }
        }

        public void UpdateBooks(int index)
        {
            UpdateTabIsNew();
            // isChange tells the view whether the tab switched: tabIndex 0 with index 1 gives
            // true, and reselecting tab 0 gives false.
            bool isChange = tabIndex != index ? true : false;
            tabIndex = index;
            view.UpdateBook(sort[tabIndex].Count, isChange);
        }

        public void UpdateTabIsNew()
        {
            // A tab gets its notice when at least one of its books has IsWatch false. For example,
            // three books with one unwatched turns tab i's notice on.
            for (int i = 0; i < sort.Count; i++)
            {
                int newBookCount = 0;
                foreach (var bookInfo in sort[i])
                {
                    BookData bookData = GameData.ReadBookManager[bookInfo.Book.Id];
                    if (!bookData.IsWatch)
                        newBookCount++;
                }

                if (newBookCount > 0) view.UpdateTabNotice(i, true);
                else view.UpdateTabNotice(i, false);
            }
       }

        public void UpdateBookBtn(IScrollItme item)
        {
            if (item == null) return;
            // item.Index is a position in the current tab's list, so the item must belong to the
            // list built for tabIndex.
            BookInfo bookInfo = sort[tabIndex][item.Index];
            var book = bookInfo.Book;
            var bookData = GameData.ReadBookManager[book.Id];
            BookItemInfo bookItemInfo = new BookItemInfo();
            bookItemInfo.ItemName = book.Name;
            bookItemInfo.ItemIcon = book.Icon;
            // Difficult is the reading time still needed: MaxReadTime 5 with CurrentReadTime 2
            // shows 3.
            bookItemInfo.Difficult = book.MaxReadTime - bookData.CurrentReadTime;
            bookItemInfo.IsConditionPass = bookInfo.IsConditionPass;

            // An unwatched book shows the new sign, which is the same test UpdateTabIsNew counts.
            bookItemInfo.IsShowSign = !bookData.IsWatch;

            item.UpdateWidget(new object[] { bookItemInfo });
        }

        public void SetFirstSelect()
        {
            // With nothing selected the panel is left alone. Only position 0 is selected again,
            // and any other index is left as it is.
            if (bookIndex == -1) return;
            if (bookIndex == 0) UpdateIntroduction(0);
        }

        public void UpdateNoneBook()
        {
            npcTalk.NpcTalk = (this.Data.Get<StringTable>(npcNoBookId)?.Text).Replace(true);
            view.UpdataNPCTalk(npcTalk);

            // Clears the detail panel chosen by tabIndex: 0 is the skill panel, 1 the mantra
            // panel, and any other value the mixed-study panel.
            if (tabIndex == 0) UpdateSkillIntroduction(null);
            else if (tabIndex == 1) UpdateMantraIntroduction(null);
            else UpdateMixedStudyIntroduction(null);

            view.UpdateBookIntroduction(null);
        }

        public void UpdateIntroduction(int index)
        {
            // The tabs are recounted both before and after Watch below, and the second count is
            // the one that drops this book's own notice.
            UpdateTabIsNew();
            bookIndex = index;
            // index must be a valid position in the current tab's list, or the indexer throws
            // here.
            BookInfo bookInfo = sort[tabIndex][bookIndex];
            var book = bookInfo.Book;
            BookIntroductionInfo info = new BookIntroductionInfo();
            // The detail panel is chosen by the book's own tab type and filled from the table
            // entry named by LearnSkill.
            if (book.BookTab == BookTab.MartialArtsBook)
                UpdateSkillIntroduction(this.Data.Get<Skill>(book.LearnSkill));
            else if (book.BookTab == BookTab.MantraBook)
                UpdateMantraIntroduction(this.Data.Get<Mantra>(book.LearnSkill));
            else
                UpdateMixedStudyIntroduction(this.Data.Get<Props>(book.LearnSkill));

            info.Icon = book.Icon;
            info.ConditionDescription = book.ReadConditionDescription;
            info.Description = book.Description;
            // A readable book draws its NPC line from TipsCanRead plus the shared introduction
            // line. An unreadable one draws only from TipsCanNotRead.
            if (bookInfo.IsConditionPass)
            {
                List<string> tips = new List<string>();
                tips.AddRange(book.TipsCanRead);
                tips.Add(this.Data.Get<StringTable>(npcIntroductionId).Text);
                npcTalk.NpcTalk = tips.Random().Replace(true);
            }
            else
            {
                npcTalk.NpcTalk = book.TipsCanNotRead.Random().Replace(true);
            }
            // The book is marked seen before the recount, so its sign and the tab notice clear on
            // the next refresh.
            GameData.ReadBookManager.Watch(book.Id);
            UpdateTabIsNew();
            view.UpdateBookIntroduction(info);
            view.UpdataNPCTalk(npcTalk);
        }

        public void UpdateSkillIntroduction(Skill skill)
        {
            // A null skill clears the skill panel.
            if (skill != null)
            {
                SkillsIntroductionInfo info = new SkillsIntroductionInfo();
                var player = GameData.Character[GameConfig.Player];
                // Preview data for the player at level 10 of 10, so the damage and cooldown shown
                // are level-10 figures whatever the player's own level.
                var skillData = new SkillData()
                {
                    CharacterId = GameConfig.Player,
                    Id = skill.Id,
                    MaxLevel = 10,
                    Level = 10
                };
                if (skillData != null)
                {
                    string desc = string.Empty;
                    // Target areas not listed here leave the area text empty.
                    switch (skillData.Item.TargetArea)
                    {
                        case TargetArea.LineGroup:
                            desc = this.Data.Get<StringTable>(lineGroupId).Text;
                            break;
                        case TargetArea.Line:
                        case TargetArea.LineCharge:
                            desc = this.Data.Get<StringTable>(lineId).Text;
                            break;
                        case TargetArea.Fan:
                            desc = this.Data.Get<StringTable>(fanId).Text;
                            break;
                        case TargetArea.Ring:
                            // A ring with AOE above 0 uses the AOE text with the value formatted
                            // in, so AOE 2 fills {0} with 2. AOE 0 uses the plain ring text.
                            if (skillData.Item.AOE > 0)
                            {
                                desc = this.Data.Get<StringTable>(ringAOEId).Text;
                                desc = string.Format(desc, skillData.Item.AOE);
                            }
                            else
                            {
                                desc = this.Data.Get<StringTable>(ringId).Text;
                            }
                            break;
                        case TargetArea.RingGroup:
                            desc = this.Data.Get<StringTable>(ringGroupId).Text;
                            break;
                    }

                    info.Name = skillData.Item.Name;
                    // Damage is the player character's prediction for this level-10 skill data.
                    info.Hurt = player.GetPredictionDamage(skillData).ToString();
                    // When both ranges are 0 the selfId text is shown. Otherwise it shows "min -
                    // max", so 1 and 3 give "1 - 3".
                    if (skillData.Item.MinRange == 0 && skillData.Item.MaxRange == 0)
                    {
                        info.Range = this.Data.Get<StringTable>(selfId).Text;
                    }
                    else
                    {
                        info.Range = skillData.Item.MinRange + " - " + skillData.Item.MaxRange;
                    }
                    info.Area = desc;
                    info.CD = skillData.MaxCD.ToString();
                    info.RequestMP = skillData.Item.RequestAP;
                    info.EffectDescription = skillData.Item.Description;
                    info.Description = skillData.Item.Description;
                    view.UpdateSkillIntroduction(info);
                }
            }
            else
            {
                view.UpdateSkillIntroduction(null);
            }
        }
        public void UpdateMantraIntroduction(Mantra mantra)
        {
            if (mantra != null)
            {
                // The preview data is built under the fixed character id shown, not the current
                // player.
                var mantraData = new MantraData();
                mantraData.Id = mantra.Id;
                mantraData.CharacterId = "in0101";
                if (mantraData != null)
                {
                    MantraIntroductionInfo info = new MantraIntroductionInfo();
                    info.Name = mantraData.Item.Name;
                    info.RunEffect = mantraData.GetRunEffectDescription();
                    info.PracticeEffect = mantraData.GetPracticeEffectDescription();
                    view.UpdateMantraIntroduction(info);
                }
                else
                {
                    view.UpdateMantraIntroduction(null);
                }
            }
            else
            {
                view.UpdateMantraIntroduction(null);
            }
        }
        public void UpdateMixedStudyIntroduction(Props props)
        {
            if (props != null)
            {
                MixedStudyIntroductionInfo info = new MixedStudyIntroductionInfo();
                info.Name = props.Name;
                info.ReadEffect = props.PropsEffectDescription;
                view.UpdateMixedStudyIntroduction(info);
            }
            else
            {
                view.UpdateMixedStudyIntroduction(null);
            }
        }

        public void OpenConfirmWindow()
        {
            // Relies on the selection made by UpdateIntroduction. With bookIndex at -1 the indexer
            // throws.
            BookInfo bookInfo = sort[tabIndex][bookIndex];
            var book = bookInfo.Book;
            npcTalk.NpcTalk = string.Empty;
            List<string> tips = new List<string>();
            // When the read condition fails, only the NPC line changes and no confirm window
            // opens.
            if (!sort[tabIndex][bookIndex].IsConditionPass)
            {
                npcTalk.NpcTalk = book.TipsCanNotRead.Random().Replace(true);
            }
            else
            {
                npcTalk.NpcTalk = book.TipsCanRead.Random().Replace(true);
                // A missing or empty hint text opens the window with an empty message. Otherwise
                // {0} becomes the book name.
                string desc = this.Data.Get<StringTable>(confirmHintId)?.Text;
                if (!desc.IsNullOrEmpty())
                    desc = string.Format(desc, book.Name);
                else
                    desc = string.Empty;
                view.OpenConfirmWindow(desc);
            }

            view.UpdataNPCTalk(npcTalk);
        }

        public void ConfirmReading()
        {
            Book book = sort[tabIndex][bookIndex].Book;
            // The manager's bool result decides which movie PlayMovie shows.
            PlayMovie(GameData.ReadBookManager.ConfirmReading(book.Id));
        }

        public void PlayMovie(bool Isfinish)
        {
            Book book = sort[tabIndex][bookIndex].Book;
            string movieId = string.Empty;
            // true plays ReadFinishMovie and false plays NotReadFinishMovie. An empty id skips
            // playback.
            if (Isfinish)
                movieId = book.ReadFinishMovie;
            else
                movieId = book.NotReadFinishMovie;
            if (movieId.IsNullOrEmpty()) return;
            view.OnReading(movieId);
        }
    }

    /// <summary>
    /// Pairs a Book table entry with its read-condition result, both fixed when the object is
    /// built.
    /// </summary>
    public class BookInfo
    {
        public IDataProvider Data => Game.Data;

        /// <summary>
        /// The getter is private, so outside code can only write the id.
        /// </summary>
        public string BookId { private get; set; }

        public Book Book { get; private set; }

        public bool IsConditionPass { get; set; }

        public BookInfo(string id)
        {
            BookId = id;
            // A missing id logs an error and leaves Book null and IsConditionPass false. A null
            // ReadCondition counts as a pass; otherwise its bool value decides.
            Book = this.Data.Get<Book>(BookId);
            if (Book == null)
                Logger.Log(string.Format("請檢查{0}.txt 是否有該ID : {1}", "Book", BookId), Logger.LogLevel.ERROR, "white");
            else
                IsConditionPass = Book.ReadCondition == null || Book.ReadCondition.GetValue<bool>();
        }
    }
}
